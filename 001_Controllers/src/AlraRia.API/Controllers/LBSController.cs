/*
 * Serves a learning-centre lookup API in which one POST endpoint reads a "type" query value and
 * passes the work to one of five private query methods. Each query method reads data through the
 * DAO classes, projects each record into an anonymous object and stores an envelope in the outPut
 * field. On success the envelope holds Value true and a Datalist; on failure it holds Value false
 * and the exception message. Action then serializes whatever outPut holds as JSON with status 200,
 * so errors also arrive with HTTP OK. The nearby search uses getAround to turn a radius into a
 * latitude/longitude box for the database filter, then getDistance to measure each result's
 * great-circle distance.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Web;
using System.Web.Http;


using AlraRia.CMS.Core;
using AlraRia.CMS.Model;
using BaiRong.Core;
using static AlraRia.CMS.Core.DataProvider;


namespace AlraRia.API.Controllers
{
    /// <summary>
    /// Together with the route on Action, requests arrive at api/services/learningcentre/action.
    /// </summary>
    [RoutePrefix("api/services/learningcentre")]
    public class LBSController : ApiController
    {
        /// <summary>
        /// Set by at most one query method per call and read by Action afterwards; when no branch
        /// runs it is never assigned here, so the response body carries its default null.
        /// </summary>
        private object outPut;

        [HttpPost]
        [Route("action")]
        public HttpResponseMessage Action()
        {
            // The type value picks the query, and each branch reads only the parameters its own
            // query needs.
            var type = RequestUtils.GetQueryString("type");

            if (!string.IsNullOrEmpty(type))
            {
                if (StringUtils.EqualsIgnoreCase(type, "learningcentrequery"))
                {
                    var classifyID = RequestUtils.GetIntQueryString("ClassifyID");
                    var areaPID = RequestUtils.GetIntQueryString("AreaPID");
                    var areaID = RequestUtils.GetIntQueryString("AreaID");
                    LearningCentreQuery(classifyID, areaPID, areaID);
                }
                else if (StringUtils.EqualsIgnoreCase(type, "learningcentreclassifyquery"))
                {
                    LearningCentreClassifyQuery();
                }
                else if (StringUtils.EqualsIgnoreCase(type, "learningcentreareabyclassifyquery"))
                {
                    int classifyID = RequestUtils.GetIntQueryString("ClassifyID");
                    LearningCentreAreaByClassifyQuery(classifyID);
                }
                else if (StringUtils.EqualsIgnoreCase(type, "learningcentreareabybyparentidquery"))
                {
                    int parentID = RequestUtils.GetIntQueryString("ParentID");
                    LearningCentreAreaByParentIDQuery(parentID);
                }
                else if (StringUtils.EqualsIgnoreCase(type, "learningcentreshark"))
                {
                    int classifyID = RequestUtils.GetIntQueryString("ClassifyID");
                    LearningCentreShark(classifyID);
                }
            }
            // Status is 200 in every case, so callers must check Value in the body to tell success
            // from failure.
            return Request.CreateResponse(HttpStatusCode.OK, outPut, new MediaTypeHeaderValue("application/json"));
        }

        /// <summary>
        /// Lists learning centres filtered by classify, parent area and area ids, which are passed
        /// straight to the DAO; the DAO decides how those ids narrow the list.
        /// </summary>
        private void LearningCentreQuery(int classifyID, int areaPID, int areaID)
        {
            try
            {
                
                var learningCentreInfoArrayList = LearningCentreDAO.GetInfoList(classifyID, areaPID, areaID);

                var list = new List<object>();
                foreach (LearningCentreInfo learningCentreInfo in learningCentreInfoArrayList)
                {
                    list.Add(new
                    {
                        LearningCentreID = learningCentreInfo.LearningCentreID,
                        LearningCentreName = learningCentreInfo.LearningCentreName,
                        LearningCentreAddress = learningCentreInfo.LearningCentreAddress,
                        Explain = learningCentreInfo.Explain,
                        Phone = learningCentreInfo.Phone,
                        Longitude = learningCentreInfo.Longitude,
                        Latitude=learningCentreInfo.Latitude,
                        LogoUrl= learningCentreInfo.LogoUrl,
                        ContentNum = learningCentreInfo.ContentNum,
                    });
                }
                // The success envelope is assigned only after the whole list has been projected,
                // so a failure part way through leaves the error envelope instead.
                outPut = new
                {
                    Value = true,
                    Datalist = list
                };
            }
            catch (Exception ex)
            {
                outPut = new
                {
                    Value = false,
                    Message = ex.Message
                };
            }

        }

        /// <summary>
        /// Finds centres near a point given by the Lat, Lon and Raidus query values; Raidus is in
        /// metres, since getAround treats it as metres.
        /// </summary>
        private void LearningCentreShark(int classifyID)
        {
            try
            {
                if (RequestUtils.GetQueryString("Lat")!=null&&RequestUtils.GetQueryString("Lon")!=null&&RequestUtils.GetQueryString("Raidus")!=null)
                {
                    double lat = Convert.ToDouble(RequestUtils.GetQueryString("Lat"));
                    double lon = Convert.ToDouble(RequestUtils.GetQueryString("Lon"));
                    double radius = Convert.ToDouble(RequestUtils.GetQueryString("Raidus"));
                    // The bounding box is a cheap pre-filter for the DAO. It is a square drawn
                    // around the circle, so corners beyond the radius can still come back, and
                    // those are judged by the exact distance below.
                    getAround(lat, lon, radius, out double minLat, out double maxLat, out double minLng, out double maxLng);

                    var learningCentreInfoArrayList = LearningCentreDAO.GetInfoList(classifyID, minLat, maxLat, minLng, maxLng);

                    var list = new List<object>();
                    foreach (LearningCentreInfo learningCentreInfo in learningCentreInfoArrayList)
                    {
                        // Stored coordinates are strings, so a value double.Parse cannot read
                        // throws and turns the whole response into the error envelope.
                        double distance = getDistance(lat, lon, double.Parse(learningCentreInfo.Latitude), double.Parse(learningCentreInfo.Longitude));
                        // Label sent to the client: the distance in kilometres, rounded to one
                        // decimal, wrapped in fixed text.
                        string distanceInfo = "距离" + Math.Round(distance / 1000, 1)+ "千米";
                        // The cut is made on the rounded kilometre value, so 10,040 m rounds to
                        // 10.0 and is kept, while 10,060 m rounds to 10.1 and is dropped. This 10
                        // km limit applies whatever Raidus is, so a larger radius only widens the
                        // database box.
                        if (Math.Round(distance / 1000,1) <= 10)
                        {
                            list.Add(new
                            {
                                LearningCentreID = learningCentreInfo.LearningCentreID,
                                LearningCentreName = learningCentreInfo.LearningCentreName,
                                LearningCentreAddress = learningCentreInfo.LearningCentreAddress,
                                Explain = learningCentreInfo.Explain,
                                Phone = learningCentreInfo.Phone,
                                Longitude = learningCentreInfo.Longitude,
                                Latitude = learningCentreInfo.Latitude,
                                LogoUrl = learningCentreInfo.LogoUrl,
                                ContentNum = learningCentreInfo.ContentNum,
                                Distance = distanceInfo
                            });
                        }
                    }
                    outPut = new
                    {
                        Value = true,
                        Datalist = list
                    };
                    // Returning here skips the final assignment below, which would otherwise
                    // overwrite the success envelope.
                    return;
                }
            }
            catch (Exception ex)
            {
                outPut = new
                {
                    Value = false,
                    Message = ex.Message
                };
                // Returning here keeps the error message from being replaced by the bare failure
                // envelope below.
                return;
            }
            outPut = new
            {
                Value = false
            };
        }

        /// <summary>
        /// Lists classify entries with their parent ids, so clients can rebuild the classify tree
        /// themselves.
        /// </summary>
        private void LearningCentreClassifyQuery()
        {
            try
            {
                // The empty string is the DAO's only argument, and what it selects is decided
                // inside LearningClassifyDAO.
                var learningClassifyInfoArrayList = LearningClassifyDAO.GetInfoList(string.Empty);

                var list = new List<object>();
                foreach (LearningClassifyInfo learningClassifyInfo in learningClassifyInfoArrayList)
                {
                    list.Add(new
                    {
                        ItemID = learningClassifyInfo.ItemID,
                        ItemName = learningClassifyInfo.ItemName,
                        ContentNum = learningClassifyInfo.ContentNum,
                        ParentID = learningClassifyInfo.ParentID
                    });
                }

                outPut = new
                {
                    Value = true,
                    Datalist = list
                };
            }
            catch (Exception ex)
            {
                outPut = new
                {
                    Value = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Returns the id and name of each area that getParentArea yields for a classify id.
        /// </summary>
        private void LearningCentreAreaByClassifyQuery(int classifyID)
        {
            try
            {
                var learningAreaInfoArrayList = LearningAreaDAO.getParentArea(classifyID);

                var list = new List<object>();
                foreach (LearningAreaInfo learningAreaInfo in learningAreaInfoArrayList)
                {
                    list.Add(new
                    {
                        ItemID = learningAreaInfo.ItemID,
                        ItemName = learningAreaInfo.ItemName,
                    });
                }

                outPut = new
                {
                    Value = true,
                    Datalist = list
                };
            }
            catch (Exception ex)
            {
                outPut = new
                {
                    Value = false,
                    Message = ex.Message
                };
            }
        }

        /// <summary>
        /// Returns the id and name of each area that getChildArea yields for a parent area id.
        /// </summary>
        private void LearningCentreAreaByParentIDQuery(int parentID)
        {
            try
            {
                var learningAreaInfoArrayList = LearningAreaDAO.getChildArea(parentID);

                var list = new List<object>();
                foreach (LearningAreaInfo learningAreaInfo in learningAreaInfoArrayList)
                {
                    list.Add(new
                    {
                        ItemID = learningAreaInfo.ItemID,
                        ItemName = learningAreaInfo.ItemName,
                    });
                }

                outPut = new
                {
                    Value = true,
                    Datalist = list
                };
            }
            catch (Exception ex)
            {
                outPut = new
                {
                    Value = false,
                    Message = ex.Message
                };
            }
        }
        //LBS功能
        public void getAround(double latitude, double longitude, double radius, out double minLat, out double maxLat, out double minLng, out double maxLng)
        {
            // Metres per degree of latitude on a sphere: 24901 miles of circumference times 1609
            // metres per mile, divided by 360 degrees, gives 40,065,709 / 360 ≈ 111,293.6 m. The
            // integer product fits in int before the division by 360.0 turns it into a double.
            double degree = (24901 * 1609) / 360.0;


            // A degree of longitude shrinks with the cosine of the latitude. At 60° it is half as
            // long, about 55,646.8 m, so a 10,000 m radius spans about 0.1797° of longitude but
            // only about 0.0899° of latitude.
            double mpdLng = degree * Math.Cos(latitude * (Math.PI / 180));
            double dpmLng = 1 / mpdLng;
            double radiusLng = dpmLng * radius;
            //获取最小经度  
            minLng = longitude - radiusLng;
            //获取最大经度  
            maxLng = longitude + radiusLng;

            double dpmLat = 1 / degree;
            double radiusLat = dpmLat * radius;
            //获取最小纬度  
            minLat = latitude - radiusLat;
            //获取最大纬度  
            maxLat = latitude + radiusLat;


        }



        /// <summary>
        /// 计算两点位置的距离，返回两点的距离，米
        /// </summary>
        /// <param name="lat_a">第一点纬度</param>
        /// <param name="lng_a">第一点经度</param>
        /// <param name="lat_b">第二点纬度</param>
        /// <param name="lng_b">第二点经度</param>
        /// <returns>返回距离 米</returns>
        public double getDistance(double lat_a, double lng_a, double lat_b, double lng_b)
        {
            // Uses the spherical law of cosines: a1 plus b1 equals
            // cos(latA)·cos(latB)·cos(lngA−lngB), and adding c1 gives the cosine of the central
            // angle between the points.
            double a1, b1, c1, s1;
            double radLatA = lat_a * Math.PI / 180;
            double radLngA = lng_a * Math.PI / 180;
            double radLatB = lat_b * Math.PI / 180;
            double radLngB = lng_b * Math.PI / 180;
            //大地参考系类型不同，计算出来的距离也会不同
            a1 = Math.Cos(radLatA) * Math.Cos(radLngA) * Math.Cos(radLatB) * Math.Cos(radLngB);
            b1 = Math.Cos(radLatA) * Math.Sin(radLngA) * Math.Cos(radLatB) * Math.Sin(radLngB);
            c1 = Math.Sin(radLatA) * Math.Sin(radLatB);
            // Floating-point rounding can push the sum just above 1 for identical or very close
            // points, where Math.Acos would return NaN; Min caps it at 1, so such points get a
            // distance of 0. The angle in radians, times an earth radius of 6,366,000 m, gives
            // metres.
            s1 = Math.Acos(Math.Min(1, a1 + b1 + c1)) * 6366000;

            return s1;
        }
    }
}

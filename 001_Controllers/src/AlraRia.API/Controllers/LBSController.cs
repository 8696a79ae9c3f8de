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
    [RoutePrefix("api/services/learningcentre")]
    public class LBSController : ApiController
    {
        private object outPut;

        [HttpPost]
        [Route("action")]
        public HttpResponseMessage Action()
        {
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
                    int corseID = RequestUtils.GetIntQueryString("ClassifyID");
                    LearningCentreAreaByClassifyQuery(corseID);
                }
                else if (StringUtils.EqualsIgnoreCase(type, "learningcentreareabybyparentidquery"))
                {
                    int parentID = RequestUtils.GetIntQueryString("ParentID");
                    LearningCentreAreaByParentIDQuery(parentID);
                }
                else if (StringUtils.EqualsIgnoreCase(type, "learningcentreshark"))
                {
                    int classifyid = RequestUtils.GetIntQueryString("ClassifyID");
                    LearningCentreShark(classifyid);
                }
            }
            return Request.CreateResponse(HttpStatusCode.OK, outPut, new MediaTypeHeaderValue("application/json"));
        }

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

        private void LearningCentreShark(int classifyID)
        {
            try
            {
                if (RequestUtils.GetQueryString("Lat")!=null&&RequestUtils.GetQueryString("Lon")!=null&&RequestUtils.GetQueryString("Raidus")!=null)
                {
                    string m1 = RequestUtils.GetQueryString("Lat");
                    double lat = Convert.ToDouble(m1);
                    double lon = Convert.ToDouble(RequestUtils.GetQueryString("Lon"));
                    double raidus = Convert.ToDouble(RequestUtils.GetQueryString("Raidus"));
                    getAround(lat, lon, raidus, out double minLat, out double maxLat, out double minLng, out double maxLng);

                    var learningCentreInfoArrayList = LearningCentreDAO.GetInfoList(classifyID, minLat, maxLat, minLng, maxLng);

                    var list = new List<object>();
                    foreach (LearningCentreInfo learningCentreInfo in learningCentreInfoArrayList)
                    {
                        double Distance= double.Parse(getDistance(lat, lon, double.Parse(learningCentreInfo.Latitude), double.Parse(learningCentreInfo.Longitude)).ToString());
                        string Distanceinfo = "距离" + Math.Round(Distance / 1000, 1)+ "千米";
                        if (Math.Round(Distance / 1000,1) <= 10)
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
                                Distance = Distanceinfo
                            });
                        }
                    }
                    outPut = new
                    {
                        Value = true,
                        Datalist = list
                    };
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
                return;
            }
            outPut = new
            {
                Value = false
            };
        }

        private void LearningCentreClassifyQuery()
        {
            try
            {
                var LearningClassifyInfoArrayList = LearningClassifyDAO.GetInfoList(string.Empty);

                var list = new List<object>();
                foreach (LearningClassifyInfo learningClassifyInfo in LearningClassifyInfoArrayList)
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

        private void LearningCentreAreaByClassifyQuery(int classifyID)
        {
            try
            {
                var LearningCentreInfoArrayList = LearningAreaDAO.getParentArea(classifyID);

                var list = new List<object>();
                foreach (LearningAreaInfo learningAreaInfo in LearningCentreInfoArrayList)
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

        private void LearningCentreAreaByParentIDQuery(int parentID)
        {
            try
            {
                var LearningAreaInfoArrayList = LearningAreaDAO.getChildArea(parentID);

                var list = new List<object>();
                foreach (LearningAreaInfo learningAreaInfo in LearningAreaInfoArrayList)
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
        public void getAround(double lat, double lon, double raidus, out double minLat, out double maxLat, out double minLng, out double maxLng)
        {
            double latitude = lat;
            double longitude = lon;


            double degree = (24901 * 1609) / 360.0;
            double raidusMile = raidus;


            double mpdLng = degree * Math.Cos(latitude * (Math.PI / 180));
            double dpmLng = 1 / mpdLng;
            double radiusLng = dpmLng * raidusMile;
            //获取最小经度  
            minLng = longitude - radiusLng;
            //获取最大经度  
            maxLng = longitude + radiusLng;

            double dpmLat = 1 / degree;
            double radiusLat = dpmLat * raidusMile;
            //获取最小纬度  
            minLat = latitude - radiusLat;
            //获取最大纬度  
            maxLat = latitude + radiusLat;


        }



        ///
        /// 计算两点位置的距离，返回两点的距离，米
        /// 
        /// 第一点纬度
        /// 第一点经度
        /// 第二点纬度
        /// 第二点经度
        /// 返回距离 米
        public double getDistance(double lat_a, double lng_a, double lat_b, double lng_b)
        {
            double a1, b1, c1, s1;
            double radLa = lat_a * Math.PI / 180;
            double radLb = lng_a * Math.PI / 180;
            double radRa = lat_b * Math.PI / 180;
            double radRb = lng_b * Math.PI / 180;
            //大地参考系类型不同，计算出来的距离也会不同
            a1 = Math.Cos(radLa) * Math.Cos(radLb) * Math.Cos(radRa) * Math.Cos(radRb);
            b1 = Math.Cos(radLa) * Math.Sin(radLb) * Math.Cos(radRa) * Math.Sin(radRb);
            c1 = Math.Sin(radLa) * Math.Sin(radRa);
            s1 = Math.Acos(Math.Min(1, a1 + b1 + c1)) * 6366000;

            return s1;
        }
    }
}

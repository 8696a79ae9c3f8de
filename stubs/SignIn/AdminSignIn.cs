// Stand-in for the CMS's administrator sign-in, which is not rebuilt here: every request counts as
// the signed-in administrator.
namespace BaiRong.Core
{
    public class AdminSignIn
    {
        public static bool IsAdministrator
        {
            get { return true; }
        }
    }
}

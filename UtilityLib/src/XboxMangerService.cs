/*
 * Wraps an XboxManger so it can be registered in Game.Services, and converts back to it
 * implicitly.
 */
namespace UtilityLib
{
    public class XboxMangerService : IXboxMangerService
    {
        XboxManger xboxManger;

        public XboxMangerService(XboxManger XboxManger)
        {
            xboxManger = XboxManger;
        }

        public XboxManger XboxManger
        {
            get { return xboxManger; }
        }

        public static implicit operator XboxManger(XboxMangerService xms)
        {
            return xms.XboxManger;
        }


    }
}

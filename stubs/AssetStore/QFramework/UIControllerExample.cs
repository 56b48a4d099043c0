// Stand-in for QFramework's UI sample base (an asset-store package): the example controllers derive from it.
namespace QFramework.UI
{
    public class UIControllerExample : UIController { }
}

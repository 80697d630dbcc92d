// The start (examples/WingPlayer): the app's first screen with the back end's albums and the update dialog.
using Xunit;

namespace Wing.Tests
{
    public class StartTests
    {
        [Fact]
        public void StartShowsCatalogueAndUpdateDialog()
        {
            Scene.Start();
            Scene.Until(() => Scene.Text("ListAtlasPanel/ListVertical/0/name") == "故宫珍宝"
                && Scene.Text("ListAtlasPanel/ListVertical/1/name") == "青铜时代");
            Scene.Until(() => Scene.Text("Panel_UpdateTips/Tips") == "发现新版本1.1.0");
        }
    }
}

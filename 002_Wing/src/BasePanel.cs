/*
 * Base of the app's full screens. Each panel loads its own FairyGUI package (UI/<packageName>) and
 * builds the package's Main component on its first Show, then lets the subclass look up its
 * children in OnInitPanel. Panels reach each other through the UIManager's dictionary.
 */
using FairyGUI;

public abstract class BasePanel : Window
{
    protected UIManager uiManager;
    private readonly string packageName;

    public BasePanel(string packageName, UIPanelType uiPanelType, UIManager uiManager)
    {
        this.packageName = packageName;
        this.uiManager = uiManager;
    }

    protected override void OnInit()
    {
        // AddPackage returns the package already loaded under that path, so popups that borrow a
        // panel's package and the panel itself share one copy.
        UIPackage.AddPackage("UI/" + packageName);
        contentPane = UIPackage.CreateObject(packageName, "Main").asCom;
        OnInitPanel();
    }

    protected abstract void OnInitPanel();

    /// <summary>
    /// Switches screens: hides this panel and shows the target.
    /// </summary>
    protected void ToOtherPanel(UIPanelType type)
    {
        Hide();
        uiManager.UIPanelDict[type].Show();
    }

    /// <summary>
    /// Opens the target over this panel, which stays shown underneath for the way back.
    /// </summary>
    protected void ToBackPanel(UIPanelType type)
    {
        uiManager.UIPanelDict[type].Show();
    }

    /// <summary>
    /// Shows the target as an overlay in front of everything.
    /// </summary>
    protected void ToDownLoading(UIPanelType type)
    {
        BasePanel panel = uiManager.UIPanelDict[type];
        panel.Show();
        panel.BringToFront();
    }
}

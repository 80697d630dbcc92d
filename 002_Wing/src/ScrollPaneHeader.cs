/*
 * The pull-to-refresh header of the scrolling lists. Controller "c1" holds its state: 0 pull,
 * 1 release to refresh, 2 refreshing, 3 done.
 */
using FairyGUI;

public class ScrollPaneHeader : GComponent
{
    public bool ReadyToRefresh
    {
        get { return GetController("c1").selectedIndex == 1; }
    }

    public void SetRefreshStatus(int value)
    {
        GetController("c1").selectedIndex = value;
    }
}

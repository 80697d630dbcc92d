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

    // The pull stretches the header: past its own height it is ready to refresh, back under it it is not
    // (not while refreshing or done).
    public override float height
    {
        get { return base.height; }
        set
        {
            base.height = value;
            var c1 = GetController("c1");
            if (c1 != null && c1.selectedIndex < 2)
            {
                c1.selectedIndex = value > sourceHeight ? 1 : 0;
            }
        }
    }

    public void SetRefreshStatus(int value)
    {
        GetController("c1").selectedIndex = value;
    }
}

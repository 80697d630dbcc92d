/*
 * Shows saved photos in two virtual lists, a thumbnail grid and a full-screen pager. Both are
 * rendered from the comma-separated names returned by GalleryUtils. Clicking a thumbnail switches
 * the controller to FullScreen and scrolls the pager to it. The WhichOne label shows the position,
 * such as "1/5" for the first of five photos. Delete opens a tips panel and polls every tick until
 * PlatformUtils.IsTipsPanel turns true, then removes the photo in view.
 */
using FairyGUI;
using BrileVel.Service;

public class ListAtlasMyPanel : BasePanel
{
    GList listAtlas;
    GList listAtlasFullScreen;
    Controller controller;
    GImage noContent;
    private TipsPanel deletTipsPanel;
    
    public ListAtlasMyPanel(string packageName, UIPanelType uiPanelType, UIManager uiManager) : base(packageName,
        uiPanelType, uiManager)
    {
    }

    protected override void OnInitPanel()
    {
        deletTipsPanel = new TipsPanel();
        controller = contentPane.GetController("CtrListAtlas");
        noContent = contentPane.GetChild("NoContent").asImage;
        ListAtlas();
        contentPane.GetChild("ButtonBack").onClick.Add(() => { ToOtherPanel(UIPanelType.ScanitPanel); });
        contentPane.GetChild("ButtonBackFullScreen").onClick.Add(() => { controller.SetSelectedPage("Default"); });
        contentPane.GetChild("ButtonDelete").onClick.Add(() =>
        {
            deletTipsPanel.Show();
            deletTipsPanel.contentPane.GetChild("title").text = "删除照片";
            // A repeat count of 0 keeps IsTipsPanels running each tick until it removes itself.
            Timers.inst.Add(0.001f,0,IsTipsPanels);
        });
    }

    protected override void OnShown()
    {
        base.OnShown();
        PlatformUtils.TDAA_PAGE_TrackPageBegin(UIPanelType.ListAtlasMyPanel.ToString());
    }

    protected override void OnHide()
    {
        base.OnHide();
        PlatformUtils.TDAA_PAGE_TrackPageEnd(UIPanelType.ListAtlasMyPanel.ToString());
    }

    void ListAtlas()
    {
        listAtlas = contentPane.GetChild("ListAtlas").asList;
        listAtlas.SetVirtual();
        listAtlas.itemRenderer = RenderListItems;
        listAtlas.onClickItem.Add(ClickItem);

        listAtlasFullScreen = contentPane.GetChild("ListAtlasFullScreen").asList;
        listAtlasFullScreen.SetVirtual();
        listAtlasFullScreen.itemRenderer = RenderListItems;
        // The first position label is set one tick later, after the full-screen list has had a
        // chance to lay out.
        Timers.inst.Add(0.001f,1,(object param) =>
        {
            contentPane.GetChild("WhichOne").text =
                (listAtlasFullScreen.GetFirstChildInView() + 1) + "/" + listAtlasFullScreen.numItems;
        });
        listAtlasFullScreen.scrollPane.onScroll.Add(() =>
        {
            contentPane.GetChild("WhichOne").text =
                (listAtlasFullScreen.GetFirstChildInView() + 1) + "/" + listAtlasFullScreen.numItems;
        });
    }

    void RenderListItems(int index, GObject obj)
    {
        GButton item = (GButton) obj;
        noContent.visible = false;
        // The name list is re-read and split on every render. The item index selects the n-th
        // name, for example index 2 of "a,b,c" gives "c".
        item.icon = GalleryUtils.GetPhotoPath(GalleryUtils.GetPhotoNames().Split(',')[index]);
    }

    void ClickItem(EventContext context)
    {
        GButton button = (GButton) context.data;
        controller.SetSelectedPage("FullScreen");
        // The clicked child is mapped back to its item index, and the pager jumps there without
        // animation.
        listAtlasFullScreen.ScrollToView(listAtlas.ChildIndexToItemIndex(listAtlas.GetChildIndex(button)), false);
        contentPane.GetChild("WhichOne").text =
            (listAtlasFullScreen.GetFirstChildInView() + 1) + "/" + listAtlasFullScreen.numItems;
    }
    /// <summary>
    /// Waits for PlatformUtils.IsTipsPanel, then deletes the photo at the first full-screen item in
    /// view and resizes both lists to the new count.
    /// </summary>
    void IsTipsPanels(object param)
    {
        if (PlatformUtils.IsTipsPanel)
        {
            // The timer is removed first so the deletion runs once per confirmation.
            Timers.inst.Remove(IsTipsPanels);
            GalleryUtils.RemovePhotoAtIndex(listAtlasFullScreen.GetFirstChildInView());
            listAtlasFullScreen.numItems = listAtlas.numItems = GalleryUtils.PhotoCount();
            Timers.inst.Add(0.001f,1,(object param2) =>
            {
                contentPane.GetChild("WhichOne").text =
                    (listAtlasFullScreen.GetFirstChildInView() + 1) + "/" + listAtlasFullScreen.numItems;
                // With no photos left, the empty image is shown again and the view returns to the
                // grid.
                if (GalleryUtils.PhotoCount() == 0)
                {
                    noContent.visible = true;
                    controller.SetSelectedPage("Default");
                }

                PlatformUtils.IsTipsPanel = false;
                deletTipsPanel.Hide();
            });
        }
    }
   
    
}

/*
 * Builds a UI scene in code and drives ViewManager through screens, dialogs, HUDs, the loading
 * bar, the back key and messages. It then tries PopupSorter and a grid item view on their own.
 * BuildScene makes each template as an inactive GameObject carrying its view type, a BackCounter
 * and optional UIViewAnimation entries. It sets ViewManager's private template fields by
 * reflection and then calls Init. Run prints Describe after each change, and Settle runs Engine
 * for one second between a call and the read that follows it.
 */
using System;
using System.Linq;
using SelbeRix.UI;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The view framework's jobs. The host builds what the scene would hold: a root with ViewManager,
/// templates for two screens, two dialogs, two HUDs, the message, the loading bar and the overlay.
/// </summary>
public static class UiExample
{
    /// <summary>
    /// Game code on a view: counts the back key presses it gets.
    /// </summary>
    public class BackCounter : MonoBehaviour
    {
        /// <summary>
        /// Read by Run after an Escape step, to see which view received the back key.
        /// </summary>
        public int presses;

        /// <summary>
        /// Has no caller in these files.
        /// </summary>
        void OnAndroidBack()
        {
            presses++;
        }
    }

    /// <summary>
    /// The object is deactivated before T and the other components are added, so their Awake does
    /// not run on the template. Each effect becomes an animation entry of 0.25 seconds, and with no
    /// effects no UIViewAnimation is added.
    /// </summary>
    static GameObject Template<T>(string name, params (string tag, EffectType effect)[] effects) where T : UIViewBase
    {
        var go = new GameObject(name);
        go.AddComponent<RectTransform>();
        go.SetActive(false);
        go.AddComponent<T>();
        go.AddComponent<BackCounter>();
        if (effects.Length > 0)
        {
            var animation = go.AddComponent<UIViewAnimation>();
            foreach (var e in effects)
                animation.entries.Add(new UIViewAnimation.Entry { tag = e.tag, effectType = e.effect, duration = 0.25f });
        }
        return go;
    }

    static void Set(object target, string field, object value)
    {
        // Sets a non-public instance field by name; a field that does not exist makes GetField
        // return null, and the SetValue call throws.
        target.GetType().GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// Builds the scene's objects and returns its initialised ViewManager.
    /// </summary>
    public static ViewManager BuildScene()
    {
        var root = new GameObject("UIRoot");
        root.AddComponent<RectTransform>();
        root.tag = "UIRoot";
        var vm = root.AddComponent<ViewManager>();
        var viewRoot = new GameObject("ViewRoot").AddComponent<RectTransform>();
        // Parented with world position kept, the one-argument SetParent.
        viewRoot.SetParent(root.transform);

        var message = Template<MessageView>("Message");
        var title = new GameObject("Title").AddComponent<Text>();
        var text = new GameObject("Text").AddComponent<Text>();
        title.transform.SetParent(message.transform);
        text.transform.SetParent(message.transform);
        message.GetComponent<MessageView>().titleText = title;
        message.GetComponent<MessageView>().messageText = text;
        var overlay = new GameObject("Overlay");
        overlay.AddComponent<RectTransform>();
        // The overlay template is left inactive, like the others.
        overlay.SetActive(false);

        // These four private fields have no public setter here, so they are filled through
        // reflection before Init.
        Set(vm, "m_ViewRoot", viewRoot);
        Set(vm, "m_MessageTemplate", message.transform as RectTransform);
        Set(vm, "m_LoadingBarTemplate", Template<UILoadingBar>("LoadingBar").transform as RectTransform);
        Set(vm, "m_ModelOverlayTemplate", overlay.transform as RectTransform);
        // Home and Reward are cached. The dialogs get sortingOrder 1 for Confirm and 2 for Reward,
        // and the HUDs get 0 for Coins and 1 for Energy. Only Home and Confirm carry enter and
        // exit effects.
        var templates = new (string name, GameObject go, bool cache, int order)[] {
            ("Home", Template<ScreenView>("Home", ("enter", EffectType.FromRight), ("exit", EffectType.ToLeftFadeOut)), true, 0),
            ("Shop", Template<ScreenView>("Shop"), false, 0),
            ("Confirm", Template<DialogView>("Confirm", ("enter", EffectType.ZoomInFadeIn), ("exit", EffectType.ZoomOutFadeOut)), false, 1),
            ("Reward", Template<DialogView>("Reward"), true, 2),
            ("Coins", Template<HudView>("Coins"), false, 0),
            ("Energy", Template<HudView>("Energy"), false, 1),
        };
        vm.viewTemplates = templates.Select(t => new ViewTemplate { name = t.name, value = t.go.transform as RectTransform, cache = t.cache, sortingOrder = t.order }).ToList();
        // Init comes after the templates list and every reflected field are set.
        vm.Init();
        Engine.Step();
        return vm;
    }

    static string Describe(ViewManager vm)
    {
        // Dialogs and HUDs are read by index in the manager's own order. Popup layer names are the
        // active children in sibling order, and a missing screen prints as empty.
        var dialogs = Enumerable.Range(0, vm.GetDialogCount()).Select(i => vm.GetDialog(i).viewName);
        var huds = Enumerable.Range(0, vm.GetHudCount()).Select(i => vm.GetHud(i).viewName);
        var popup = vm.GetLayer(LayerName.Popup);
        var order = Enumerable.Range(0, popup.childCount).Select(i => popup.GetChild(i)).Where(t => t.gameObject.activeSelf).Select(t => t.name);
        return "screen " + vm.currentScreen?.viewName + " (previous " + vm.previousScreen?.viewName + "), dialogs [" + string.Join(",", dialogs)
            + "], huds [" + string.Join(",", huds) + "], popup layer bottom to top [" + string.Join(",", order) + "], input " + (vm.IsInteractable() ? "on" : "off");
    }

    static void Settle()
    {
        Engine.Run(1f);
    }

    public static void Run()
    {
        var vm = BuildScene();

        Console.WriteLine("== 12. screens");
        // Three single steps, with no Settle, so the x printed next is read while Home is
        // entering.
        vm.GoToScreenNormalEffect("Home");
        Engine.Step();
        Engine.Step();
        Engine.Step();
        var home = vm.GetLayer(LayerName.Screen).GetChild(0);
        Console.WriteLine("Home entering from the right, x " + home.localPosition.x + ", input " + (vm.IsInteractable() ? "on" : "off"));
        Settle();
        Console.WriteLine("Home: " + Describe(vm));
        var firstHome = vm.currentScreen;
        vm.GoToScreen("Shop");
        Settle();
        Console.WriteLine("Shop: " + Describe(vm));
        vm.GoToScreen("Home");
        Settle();
        // A reference comparison tells whether the cached Home object came back.
        Console.WriteLine("Home again, the cached view reused: " + (vm.currentScreen == firstHome) + "; " + Describe(vm));

        Console.WriteLine("== 13. dialogs");
        vm.PopupDialogNormalEffect("Confirm");
        Console.WriteLine("opening Confirm, input " + (vm.IsInteractable() ? "on" : "off"));
        vm.PopupDialog("Reward");
        Settle();
        // GetDialog(0)'s name is looked up again through the by-name GetDialog, and ?. prints
        // nothing if that lookup returns null.
        Console.WriteLine("Confirm and Reward: " + Describe(vm) + ", top " + vm.GetTopDialog().viewName + ", Confirm by name " + vm.GetDialog(vm.GetDialog(0).viewName)?.viewName);
        vm.CloseTopDialog();
        Settle();
        Console.WriteLine("CloseTopDialog: " + Describe(vm));
        vm.CloseDialog(vm.GetTopDialog());
        Settle();
        Console.WriteLine("CloseDialog(view): " + Describe(vm));
        vm.PopupDialog("Confirm");
        vm.PopupDialog("Reward");
        Settle();
        vm.CloseAllDialog();
        Settle();
        Console.WriteLine("two dialogs, then CloseAllDialog: " + Describe(vm));

        Console.WriteLine("== 14. huds");
        var coins = vm.AddHud("Coins");
        vm.AddHudNormalEffect("Energy");
        Settle();
        Console.WriteLine("two huds: " + Describe(vm) + ", top " + vm.GetTopHud().viewName);
        vm.RemoveHud(coins);
        Settle();
        Console.WriteLine("RemoveHud(Coins view): " + Describe(vm));
        vm.RemoveHud(vm.GetTopHud().viewName);
        Settle();
        Console.WriteLine("RemoveHud(Energy name): " + Describe(vm));

        Console.WriteLine("== 15. loading bar");
        // The static call is followed by reading the bar through the instance, which is compared
        // later with the bar after hide and show.
        ViewManager.SetLoadingBar(true);
        var bar = vm.loadingBar;
        Settle();
        Console.WriteLine("shown: " + vm.loadingBarShown + ", " + bar.viewName);
        vm.HideLoadingBar();
        vm.ShowLoadingBar(2f);
        Console.WriteLine("hidden and shown again, the cached bar: " + (vm.loadingBar == bar));

        Console.WriteLine("== 17. back key");
        // 2.5 seconds passes the 2 given to ShowLoadingBar, and Escape is then sent for one frame
        // of 1/60 second.
        Engine.Run(2.5f);
        Engine.Step(1f / 60f, KeyCode.Escape);
        Console.WriteLine("Escape after the cancel time: bar shown " + vm.loadingBarShown);
        var dialog = vm.PopupDialog("Reward");
        Settle();
        Engine.Step(1f / 60f, KeyCode.Escape);
        Console.WriteLine("Escape on the dialog: dialog got " + dialog.GetComponent<BackCounter>().presses);
        vm.CloseAllDialog();
        Settle();
        Engine.Step(1f / 60f, KeyCode.Escape);
        // After CloseAllDialog, the screen's BackCounter is read to see where the next Escape
        // went.
        Console.WriteLine("Escape with no dialog: screen got " + vm.currentScreen.GetComponent<BackCounter>().presses);

        Console.WriteLine("== 16. messages");
        // One message comes from the static ShowMessage and one from the instance's PopupMessage.
        ViewManager.ShowMessage("Saved", "Info");
        vm.PopupMessage("Level up");
        Settle();
        // Only direct children of the popup layer are searched, in sibling order, so shown[0] is
        // the lowest message.
        var shown = vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>();
        Console.WriteLine("messages on screen: " + string.Join(",", shown.Select(m => m.titleText.text + ": " + m.messageText.text)));
        shown[0].Close();
        Settle();
        shown = vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>();
        Console.WriteLine("first closed, now: " + string.Join(",", shown.Select(m => m.titleText.text + ": " + m.messageText.text)));
        shown[0].Close();
        Settle();
        Console.WriteLine("second closed, now: " + vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>().Length + " messages");

        Console.WriteLine("== 18. popup sorter");
        var container = new GameObject("Container").AddComponent<RectTransform>();
        // This child is never registered with the sorter.
        new GameObject("Untracked").transform.SetParent(container);
        var sorter = new PopupSorter(container);
        // Each object is made at the scene root, and only RegisterChild ties it to the sorter.
        RectTransform Popup(string n, PopupSortingLayer layer, int order)
        {
            var rt = new GameObject(n).AddComponent<RectTransform>();
            sorter.RegisterChild(rt, layer, order);
            return rt;
        }
        Popup("Loading", PopupSortingLayer.Loading, 0);
        Popup("DialogB", PopupSortingLayer.Dialog, 2);
        // DialogA and DialogB share the Dialog layer and order 2, so only their natural index
        // separates them.
        var dialogA = Popup("DialogA", PopupSortingLayer.Dialog, 2);
        Popup("Hud", PopupSortingLayer.Hud, 0);
        sorter.Sort();
        // Lists the container's children by name in sibling order, each time it is called.
        Func<string> order = () => string.Join(",", Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).name));
        Console.WriteLine("sorted: " + order());
        // DialogA's natural index is set to 0, then Sort runs again and the new order is printed.
        sorter.SetLayerNaturalIndex(dialogA, 0);
        sorter.Sort();
        Console.WriteLine("DialogA first among equals: " + order());
        sorter.UnregisterChild(dialogA);
        // DialogA is unregistered, and then the sorter's count for the Dialog layer and DialogA's
        // natural index are printed.
        Console.WriteLine("DialogA unregistered: " + sorter.GetChildCount(PopupSortingLayer.Dialog) + " dialog tracked, natural index " + sorter.LayerNaturalIndexOf(dialogA));
        UnityEngine.Object.DestroyImmediate(container.gameObject);

        Console.WriteLine("== 19. grid item view");
        var itemView = new GameObject("Item");
        itemView.AddComponent<Image>();
        var caption = new GameObject("Caption").AddComponent<Text>();
        var icon = new GameObject("Icon").AddComponent<Image>();
        caption.transform.SetParent(itemView.transform);
        icon.transform.SetParent(itemView.transform);
        var view = itemView.AddComponent<UIGridItemViewStandard>();
        // The item is changed after CommitData, so the next lines show whether the view follows
        // later changes to its item.
        var item = new UIGridView.GridItem { caption = "Shop" };
        view.CommitData(item);
        Console.WriteLine("item: caption " + caption.text + ", icon " + icon.sprite.name + ", interactable " + view.interactable);
        item.caption += "!";
        item.selected = true;
        Console.WriteLine("changed and selected: caption " + caption.text + ", colour " + itemView.GetComponent<Image>().color);
        item.selected = false;
        Console.WriteLine("deselected: colour " + itemView.GetComponent<Image>().color);
        UnityEngine.Object.DestroyImmediate(itemView);

        // The root takes its children with it, the view root among them.
        UnityEngine.Object.DestroyImmediate(vm.gameObject);
    }

    /// <summary>
    /// Looks only at direct children, not deeper ones, and skips any child without a T.
    /// </summary>
    public static T[] GetComponentsInChildrenOf<T>(this Transform layer)
    {
        return Enumerable.Range(0, layer.childCount).Select(i => layer.GetChild(i).GetComponent<T>()).Where(c => c != null).ToArray();
    }
}

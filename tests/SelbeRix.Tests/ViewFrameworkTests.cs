using System;
using System.Linq;
using SelbeRix.UI;
using UnityEngine;
using UnityEngine.UI;

namespace SelbeRix.Tests
{
    /// <summary>
    /// The view framework on the scene that the example builds.
    /// </summary>
    public class ViewFrameworkTests : IDisposable
    {
        readonly ViewManager vm = UiExample.BuildScene();

        public void Dispose()
        {
            UnityEngine.Object.DestroyImmediate(vm.gameObject);
        }

        static void Settle()
        {
            // One second of frames is enough for every transition used in these tests to finish.
            Engine.Run(1f);
        }

        string[] Popups()
        {
            Transform layer = vm.GetLayer(LayerName.Popup);
            // Keeps each popup child's name only up to its first underscore, so that instances of
            // a template compare by template name, for example "Confirm" or "Overlay".
            return Enumerable.Range(0, layer.childCount).Select(i => layer.GetChild(i).name.Split('_')[0]).ToArray();
        }

        int Presses(Component view)
        {
            // Each example view carries a BackCounter that counts the back-key presses it
            // received.
            return view.GetComponent<UiExample.BackCounter>().presses;
        }

        [Fact]
        public void ScreensChangeAfterTheTransitionAndReuseTheCache()
        {
            vm.GoToScreenNormalEffect("Home");
            // A tenth of a second into the animated change, input is blocked and the incoming
            // screen is still to the right of its resting place.
            Engine.Run(0.1f);
            Assert.False(vm.IsInteractable());
            Assert.True(vm.GetLayer(LayerName.Screen).GetChild(0).localPosition.x > 0);
            // This request arrives while the first transition is still running, and after settling
            // the current screen is Home, so the request for Shop has no effect.
            vm.GoToScreen("Shop");
            Settle();
            ScreenView home = vm.currentScreen;
            Assert.Equal("Home", home.templateName);
            Assert.True(vm.IsInteractable());
            Assert.Equal(Vector3.zero, home.transform.localPosition);

            vm.GoToScreen("Shop");
            Settle();
            Assert.Equal("Shop", vm.currentScreen.templateName);
            // Leaving a screen deactivates it and keeps it as the previous screen rather than
            // destroying it.
            Assert.Same(home, vm.previousScreen);
            Assert.False(home.gameObject.activeInHierarchy);

            vm.GoToScreen("Home");
            Settle();
            // Going back to Home brings back the very same cached instance.
            Assert.Same(home, vm.currentScreen);
            // Going to the template that is already current builds a new instance of it, active
            // and fully opaque.
            vm.GoToScreen("Home");
            Settle();
            Assert.NotSame(home, vm.currentScreen);
            Assert.Equal("Home", vm.currentScreen.templateName);
            Assert.True(vm.currentScreen.gameObject.activeInHierarchy);
            Assert.Equal(1f, vm.currentScreen.alpha);
        }

        [Fact]
        public void DialogsStackWithOneOverlayUnderTheTopModalOne()
        {
            // The animated popup blocks input. A second dialog requested during that animation
            // still opens, unlike a second screen change.
            DialogView confirm = vm.PopupDialogNormalEffect("Confirm");
            Assert.False(vm.IsInteractable());
            DialogView reward = vm.PopupDialog("Reward");
            Settle();
            Assert.True(vm.IsInteractable());
            // Only one overlay exists, and it sits directly under the top dialog, so the lower
            // dialog is not covered by an overlay of its own.
            Assert.Equal(new[] { "Confirm", "Overlay", "Reward" }, Popups());
            Assert.Same(reward, vm.GetTopDialog());
            Assert.Same(confirm, vm.GetDialog(confirm.viewName));
            Assert.Equal(2, vm.GetDialogCount());

            // Closing by an unknown name is ignored and the count stays at 2.
            vm.CloseDialog("NoSuchDialog");
            Settle();
            Assert.Equal(2, vm.GetDialogCount());
            vm.CloseTopDialog();
            // Input is blocked while the closing dialog plays its exit.
            Assert.False(vm.IsInteractable());
            Settle();
            // Once Reward is gone, the overlay moves down to sit under Confirm, the new top
            // dialog.
            Assert.Equal(new[] { "Overlay", "Confirm" }, Popups());
            vm.CloseDialog(confirm);
            Settle();
            // With no dialogs left, the overlay is removed as well.
            Assert.Empty(Popups());
            Assert.Equal(0, vm.GetDialogCount());
            Assert.Null(vm.GetTopDialog());

            vm.PopupDialog("Confirm");
            vm.PopupDialog("Reward");
            Settle();
            vm.CloseAllDialog();
            Settle();
            Assert.Empty(Popups());
            // After all dialogs are closed, input is allowed again.
            Assert.True(vm.IsInteractable());
        }

        [Fact]
        public void OverlayGoesJustUnderTheNewTopDialog()
        {
            vm.PopupDialog("Confirm");
            vm.PopupDialog("Confirm");
            vm.PopupDialog("Confirm");
            Settle();
            vm.CloseTopDialog();
            Settle();
            // With three Confirm dialogs open, closing the top one moves the overlay between the
            // first and the second, keeping it directly under the new top.
            Assert.Equal(new[] { "Confirm", "Overlay", "Confirm" }, Popups());
        }

        [Fact]
        public void OverlayPassesToTheNearestOpenDialogAndAClosingDialogIsNotClosedAgain()
        {
            vm.PopupDialog("Confirm");
            DialogView middle = vm.PopupDialog("Confirm");
            vm.PopupDialog("Confirm");
            Settle();
            vm.CloseTopDialog();
            // The middle dialog is closed while the top one is still exiting, so the overlay must
            // skip both closing dialogs and end under the first one.
            vm.CloseDialog(middle);
            Settle();
            Assert.Equal(new[] { "Overlay", "Confirm" }, Popups());

            var template = new GameObject("Counted");
            template.AddComponent<RectTransform>();
            template.SetActive(false);
            template.AddComponent<CountedDialog>();
            // Adds a template at run time. The template is kept inactive so that it serves only as
            // the source for copies, and its sorting order is 1.
            vm.viewTemplates.Add(new ViewTemplate { name = "Counted", value = template.transform as RectTransform, sortingOrder = 1 });
            var counted = (CountedDialog)vm.PopupDialog("Counted");
            Settle();
            vm.CloseTopDialog();
            // The second call comes while the counted dialog is still exiting. It neither begins
            // that dialog's exit again nor closes the Confirm below it, so exits stays at 1 and
            // one dialog remains.
            vm.CloseTopDialog();
            Settle();
            Assert.Equal(1, counted.exits);
            Assert.Equal(1, vm.GetDialogCount());
        }

        class CountedDialog : DialogView
        {
            public int exits;

            /// <summary>
            /// Counts how many times the exit begins, without doing anything else.
            /// </summary>
            public override void OnExitBegin()
            {
                exits++;
            }
        }

        [Fact]
        public void AnEffectTagTheAnimationLacksStillEndsTheTransition()
        {
            vm.GoToScreen("Home");
            Settle();
            // "pop" is an effect tag that the transition animation has no entry for. The test
            // expects the change to Shop to complete anyway and input to be unblocked.
            vm.GoToScreen("Shop", null, "pop");
            Settle();
            Assert.Equal("Shop", vm.currentScreen.templateName);
            Assert.True(vm.IsInteractable());
        }

        [Fact]
        public void ACachedViewComesBackWhereItStoodBeforeItsExit()
        {
            vm.GoToScreen("Home");
            Settle();
            // Home leaves with the "exit" effect, which moves it away. When the cached Home comes
            // back, it must stand at zero again instead of where the exit left it.
            vm.GoToScreen("Shop", null, "exit");
            Settle();
            vm.GoToScreen("Home");
            Settle();
            Assert.Equal(Vector3.zero, vm.currentScreen.transform.localPosition);
        }

        [Fact]
        public void HudsAreAddedAndRemovedByNameAndView()
        {
            HudView coins = vm.AddHud("Coins");
            HudView energy = vm.AddHudNormalEffect("Energy");
            Settle();
            Assert.Equal(2, vm.GetHudCount());
            // The most recently added HUD is the top one, and HUDs are placed on the popup layer,
            // which is why Popups lists them.
            Assert.Same(energy, vm.GetTopHud());
            Assert.Same(coins, vm.GetHud(coins.viewName));
            vm.RemoveHud(coins);
            // Removing by an unknown name is ignored, so only the removal of coins takes effect
            // and Energy remains.
            vm.RemoveHud("NoSuchHud");
            Settle();
            Assert.Equal(new[] { "Energy" }, Popups());
            vm.RemoveHud(energy.viewName);
            Settle();
            Assert.Equal(0, vm.GetHudCount());
            Assert.Null(vm.GetTopHud());
        }

        [Fact]
        public void LoadingBarIsCachedAndTheBackKeyHidesItOnlyWhenAllowed()
        {
            // The loading bar is shown through the static entry point with 2 as its second
            // argument. The test expects Escape to leave it shown after one second and to hide and
            // deactivate it at about 2.5 s.
            ViewManager.SetLoadingBar(true, 2f);
            UIViewBase bar = vm.loadingBar;
            Settle();
            Engine.Step(1f / 60f, KeyCode.Escape);
            Assert.True(vm.loadingBarShown);
            Engine.Run(1.5f);
            Engine.Step(1f / 60f, KeyCode.Escape);
            Assert.False(vm.loadingBarShown);
            Assert.False(bar.gameObject.activeInHierarchy);

            // A later show reuses the same bar object rather than building a new one. With these
            // arguments, Escape after one second hides it.
            vm.ShowLoadingBar(8f, true);
            Assert.Same(bar, vm.loadingBar);
            Settle();
            Engine.Step(1f / 60f, KeyCode.Escape);
            Assert.False(vm.loadingBarShown);
        }

        [Fact]
        public void ASecondShowOfTheLoadingBarIsUndoneByOneHide()
        {
            ViewManager.SetLoadingBar(true);
            ViewManager.SetLoadingBar(true);
            ViewManager.SetLoadingBar(false);
            // Two shows followed by one hide leave no UILoadingBar under the popup layer, and this
            // holds right away without running a frame, so repeated shows don't stack up.
            Assert.Empty(vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<UILoadingBar>());
        }

        [Fact]
        public void MessagesShowOneAtATimeFirstInFirstOut()
        {
            // The static call and the instance call both queue a message. Only the first is on
            // screen after settling, carrying its title in the title text.
            ViewManager.ShowMessage("Saved", "Info");
            vm.PopupMessage("Level up");
            Settle();
            MessageView[] shown = vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>();
            Assert.Equal(new[] { "Saved" }, shown.Select(m => m.messageText.text));
            Assert.Equal("Info", shown[0].titleText.text);
            shown[0].Close();
            // Bonus is queued while Level up is waiting behind the closed message, so it shows
            // only after Level up, and the messages come out in the order they were queued.
            vm.PopupMessage("Bonus");
            Settle();
            shown = vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>();
            Assert.Equal(new[] { "Level up" }, shown.Select(m => m.messageText.text));
            shown[0].Close();
            Settle();
            vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>()[0].Close();
            Settle();
            Assert.Empty(vm.GetLayer(LayerName.Popup).GetComponentsInChildrenOf<MessageView>());
        }

        [Fact]
        public void BackKeyGoesToTheTopViewWhenItTakesInput()
        {
            vm.GoToScreen("Home");
            Settle();
            DialogView dialog = vm.PopupDialog("Reward");
            // Escape pressed during the dialog's opening transition is not passed to it.
            Engine.Step(1f / 60f, KeyCode.Escape);
            Assert.Equal(0, Presses(dialog));
            Settle();
            Engine.Step(1f / 60f, KeyCode.Escape);
            // Escape held over two frames in a row counts as one press.
            Engine.Step(1f / 60f, KeyCode.Escape);
            Assert.Equal(1, Presses(dialog));
            Input.touchCount = 1;
            Engine.Run(0.5f);
            Engine.Step(1f / 60f, KeyCode.Escape);
            Input.touchCount = 0;
            Assert.Equal(1, Presses(dialog));
            vm.CloseTopDialog();
            Settle();
            Engine.Step(1f / 60f, KeyCode.Escape);
            // Once the dialog is closed, the screen becomes the top view and receives the back
            // key, while the dialog's count stays at 1.
            Assert.Equal(1, Presses(vm.currentScreen));
            Assert.Equal(1, Presses(dialog));
        }

        [Fact]
        public void PopupSorterOrdersByLayerThenOrderAboveUntrackedChildren()
        {
            var container = new GameObject("Container").AddComponent<RectTransform>();
            var home = new GameObject("Home").AddComponent<RectTransform>();
            RectTransform Child(string n)
            {
                var rt = new GameObject(n).AddComponent<RectTransform>();
                rt.SetParent(home);
                return rt;
            }
            var loose = new GameObject("Loose").AddComponent<RectTransform>();
            loose.SetParent(container);
            RectTransform hud = Child("Hud"), low = Child("Low"), high = Child("High"), tie = Child("Tie");
            // Loose is already in the container and never registered. The others start under home
            // and are registered with a layer and, for dialogs, an order.
            var sorter = new PopupSorter(container);
            sorter.RegisterChild(hud, PopupSortingLayer.Hud);
            sorter.RegisterChild(high, PopupSortingLayer.Dialog, 5);
            sorter.RegisterChild(low, PopupSortingLayer.Dialog, 1);
            sorter.RegisterChild(tie, PopupSortingLayer.Dialog, 5);
            sorter.Sort();
            string Order() => string.Join(",", Enumerable.Range(0, container.childCount).Select(i => container.GetChild(i).name));
            // Untracked children come first. After them come the Dialog layer's children sorted by
            // order, with equal orders keeping registration order (High before Tie), and then the
            // Hud layer on top.
            Assert.Equal("Loose,Low,High,Tie,Hud", Order());
            // Tie's natural index in its layer is its registration position: High 0, Low 1, Tie 2.
            Assert.Equal(2, sorter.LayerNaturalIndexOf(tie));
            // Moving Tie's natural index to 0 puts it ahead of High in the tie-break, and Low
            // still leads by order.
            sorter.SetLayerNaturalIndex(tie, 0);
            sorter.Sort();
            Assert.Equal("Loose,Low,Tie,High,Hud", Order());

            sorter.UnregisterChild(hud);
            Assert.Equal(0, sorter.GetChildCount(PopupSortingLayer.Hud));
            // An unregistered child leaves the layer's count and reports -1 as its index.
            Assert.Equal(-1, sorter.LayerNaturalIndexOf(hud));
            // Restoring sends the child back under its former parent, and this works again after
            // it is registered a second time.
            sorter.RestoreChild(low);
            Assert.Same(home, low.parent);
            sorter.RegisterChild(low, PopupSortingLayer.Dialog, 1);
            sorter.RestoreChild(low);
            Assert.Same(home, low.parent);
            sorter.Sort();
            // The restored Low no longer counts among the Dialog layer's children, so only High
            // and Tie remain.
            Assert.Equal(2, sorter.GetChildCount(PopupSortingLayer.Dialog));
            // These objects live outside the manager's hierarchy, so the test destroys them
            // itself.
            UnityEngine.Object.DestroyImmediate(container.gameObject);
            UnityEngine.Object.DestroyImmediate(home.gameObject);
        }

        [Fact]
        public void GridItemViewFollowsItsItem()
        {
            var go = new GameObject("Item");
            go.AddComponent<Image>();
            var icon = new GameObject("Icon").AddComponent<Image>();
            var caption = new GameObject("Caption").AddComponent<Text>();
            icon.transform.SetParent(go.transform);
            caption.transform.SetParent(go.transform);
            var view = go.AddComponent<UIGridItemViewStandard>();
            var item = new UIGridView.GridItem { caption = "Shop", interactable = false };
            // A caption-only item with no icon shows the standard item icon from the settings, and
            // its interactable flag passes to the view.
            view.CommitData(item);
            Assert.Equal("Shop", caption.text);
            Assert.Same(UISettings.Instance.itemIconStandard, icon.sprite);
            Assert.False(view.interactable);

            var sprite = new Sprite("coin");
            // These changes reach the view with no new CommitData call and no engine frame, so the
            // committed item pushes its updates to the view as they happen.
            item.caption = "Coins";
            item.icon = sprite;
            item.interactable = true;
            Assert.Equal("Coins", caption.text);
            Assert.Same(sprite, icon.sprite);
            // The view's interactable state ends up in a CanvasGroup on the same object.
            Assert.True(go.GetComponent<CanvasGroup>().interactable);
            item.selected = true;
            // Selecting tints the item's background image with this colour, and deselecting sets
            // it back to white.
            Assert.Equal(new Color(0.95686275f, 0.90588236f, 0.7058824f), go.GetComponent<Image>().color);
            item.selected = false;
            Assert.Equal(Color.white, go.GetComponent<Image>().color);
            // The item is built outside the manager's hierarchy, so the test destroys it here.
            UnityEngine.Object.DestroyImmediate(go);
        }
    }
}

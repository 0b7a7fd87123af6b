/*
 * Runs a UI stack built from named templates under one root: one current screen, sorted lists of
 * dialogs and huds, a queue of messages and one loading bar. Init must run first, as it builds the
 * cache, screen and popup layers and the popup sorter that every open and close path uses. Opening
 * goes through AddViewToLayer, which reuses a cached view or clones a template, then OnLoad and a
 * coroutine chain of enter callbacks and optional animations; closing runs the exit chain and ends
 * in CloseView. Screen changes and dialog opens and closes disable input until TrySetEnable finds
 * nothing pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;


namespace SelbeRix.UI
{   
    public class ViewManager : UIViewBase
	{

        public const string logTag = "viewmgr";
        /// <summary>
        /// Holds the instance chosen by the main getter; once it is set, no new search is made.
        /// </summary>
        private static ViewManager _main;

        public static ViewManager main
        {
            get {
                // The search runs only while nothing is cached. Among the active ViewManager
                // objects it prefers the first whose tag contains "root" in any letter case, and
                // otherwise takes the first one in the returned array; with none found, main stays
                // null.
                if (_main == null)
                {
                    var managers = GameObject.FindObjectsOfType<ViewManager>();

                    if (managers.Length > 0)
                    {
                        _main = managers[0];
                        for (int i = 0; i < managers.Length; i ++)
                        {
                            if (managers[i].tag.ToLower().Contains("root"))
                            {
                                _main = managers[i];
                                break;
                            }
                        }
                    }
                }

                return _main;
            }
        }

        public string inspTmplSearchInput;
        public bool inspShowScreenTmpl = true;
        public bool inspShowDialogTmpl = true;
        public bool inspShowOtherTmpl = true;

		/// <summary>
		/// Reads and writes the list held by the serialized m_ViewTemplates, so that object must be
		/// assigned before any template is looked up by name.
		/// </summary>
		public List<ViewTemplate> viewTemplates {
			get { return m_ViewTemplates.viewTemplates; }
			set { m_ViewTemplates.viewTemplates = value; }
		}
			
        /// <summary>
        /// Parent of the three layers that Init creates.
        /// </summary>
        [SerializeField]
        private RectTransform m_ViewRoot;
        /// <summary>
        /// Cloned each time SetupModalOverlay finds no overlay to reuse; the clone gets a
        /// SolidColorModalOverlay if it carries no ModalOverlay component.
        /// </summary>
        [SerializeField]
        private RectTransform m_ModelOverlayTemplate;
        /// <summary>
        /// The loading-bar and message templates are not looked up in the template list; Init wraps
        /// them in ViewTemplates under fixed names, and GetViewTemplate checks those names first.
        /// </summary>
        [SerializeField]
        private RectTransform m_LoadingBarTemplate;
        [SerializeField]
        private RectTransform m_MessageTemplate;
		[SerializeField]
		private ViewTemplateList m_ViewTemplates;

        /// <summary>
        /// Minimum unscaled seconds between two Escape presses that Update passes on; presses
        /// inside the gap are dropped.
        /// </summary>
        [SerializeField]
        float m_AndroidBackInterval = 0.3f;
		
        public RectTransform viewRoot
        {
        	get { return m_ViewRoot; }
        }

        private PopupSorter _popupSorter;

        /// <summary>
        /// Keyed by "typeString.tmplName". A view is parked here on close when its template allows
        /// caching, and it is taken out again when the same key is opened.
        /// </summary>
        private Dictionary<string, UIViewBase> cacheViews = new Dictionary<string, UIViewBase>();
        /// <summary>
        /// Both popup lists are kept ordered by sortingOrder, so the last entry has the highest
        /// order and GetTopDialog and CloseTopDialog treat it as the top, whether or not it was
        /// opened last.
        /// </summary>
        private List<PopupViewGroup> dialogList = new List<PopupViewGroup>();
        private List<PopupViewGroup> hudList = new List<PopupViewGroup>();

        private RectTransform _cacheLayer;
        private RectTransform _screenLayer;
        private RectTransform _popupLayer;

        /// <summary>
        /// Counter behind NextViewId. The first generated view gets 1, so a template named Shop
        /// yields a view named Shop_1.
        /// </summary>
        private int _viewId = 0;
        private ViewTemplate _messageTemplate;
        private ViewTemplate _loadingBarTemplate;

        private const string MESSAGE_TMPL_NAME = "Message";
        private const string LOADINGBAR_TMPL_NAME = "UILoadingBar";

        private bool _inited = false;

        public bool Inited {
            get { return _inited; }
            set { _inited = value; }
        }

        /// <summary>
        /// Must run before any view is opened, because it builds the fixed message and loading-bar
        /// templates and the layers.
        /// </summary>
        public void Init() {
            _messageTemplate = new ViewTemplate() {
                name = MESSAGE_TMPL_NAME,
                value = m_MessageTemplate
            };

            _loadingBarTemplate = new ViewTemplate() {
                name = LOADINGBAR_TMPL_NAME,
                value = m_LoadingBarTemplate
            };

            InitLayer();
        }

        /// <summary>
        /// Creates an empty child with a RectTransform under parent. SetParent keeps world scale by
        /// default, so local scale is reset to one before ToFull is applied to the rect.
        /// </summary>
        RectTransform addLayer(string name, Transform parent)
        {
            GameObject obj = new GameObject(name);
            RectTransform rt = obj.AddComponent<RectTransform>();

            obj.transform.SetParent(parent);
            obj.transform.localScale = Vector3.one;

            rt.ToFull();

            return rt;
        }

        /// <summary>
        /// Sibling order follows creation order, so the popup layer is drawn over the screen layer.
        /// The cache layer is made inactive, so views parked under it render nothing.
        /// </summary>
        void InitLayer()
        {
            _cacheLayer = addLayer("CacheLayer", viewRoot);
            _screenLayer = addLayer("ScreenLayer", viewRoot);
            _popupLayer = addLayer("PopupLayer", viewRoot);

            _cacheLayer.gameObject.SetActive(false);
            _popupSorter = new PopupSorter(_popupLayer);
        }

        private int NextViewId()
        {
            _viewId ++;
            return _viewId;
        }

        /// <summary>
        /// Returns null for any LayerName other than Screen, Popup and Cache.
        /// </summary>
        public RectTransform GetLayer(LayerName name)
        {
            if (name == LayerName.Screen)
                return _screenLayer;
            else if (name == LayerName.Popup)
                return _popupLayer;
            else if (name == LayerName.Cache)
                return _cacheLayer;

            return null;
        }

        /// <summary>
        /// Gives the first half of the cache key for screens, dialogs and huds closed by the finish
        /// coroutines. It must equal the type string passed to AddViewToLayer when the view was
        /// opened, or a parked view is never found again. Any other type gives "None".
        /// </summary>
        private string GetViewTypeString(UIViewBase view)
        {
            if (view is ScreenView)
                return ViewType.Screen.ToString();
            else if (view is DialogView)
                return ViewType.Dialog.ToString();
            else if (view is HudView)
                return ViewType.Hud.ToString();
            else if (view is MessageView)
                return MESSAGE_TMPL_NAME;
            else if (view is UILoadingBar)
                return LOADINGBAR_TMPL_NAME;

            return "None";
        }

        /// <summary>
        /// The two fixed names are answered from the wrapped templates. Any other name is searched
        /// in the list, and List.Find yields null when no entry matches.
        /// </summary>
        private ViewTemplate GetViewTemplate(string tmplName)
        {
            if (tmplName == LOADINGBAR_TMPL_NAME)
                return _loadingBarTemplate;
            else if (tmplName == MESSAGE_TMPL_NAME)
                return _messageTemplate;

            return viewTemplates.Find((tmpl) => {
                return tmpl.name == tmplName;
            });
        }

        /// <summary>
        /// Uses the template name stored on the view when it was created; callers read the
        /// template's cache flag from the result.
        /// </summary>
        private ViewTemplate ViewTemplateOf(UIViewBase view)
        {
			return GetViewTemplate (view.templateName);
        }

        /// <summary>
        /// Clones the template's GameObject, gets a T from it through GetAddComponent, and names it
        /// originalName plus a running id, so repeated opens of one template get distinct view
        /// names. The dialog and hud lookups by name compare against that name.
        /// </summary>
        private T GenerateView<T>(RectTransform parent, string originalName, RectTransform template) where T : UIViewBase
        {
            T instView;

            if (template != null)
            {
                instView = GameObject.Instantiate(template.gameObject).GetAddComponent<T>();
                instView.rectTransform.SetParent(parent);
                instView.SetViewName(originalName + "_" + NextViewId());
                instView.SetViewManager(this);
                instView.gameObject.name = instView.viewName;
            }
            else
            {
                throw new Exception("[" + GetType() + "] no found template definition in ViewManager.");
            }

            return instView;
        }

        private UIViewBase GetViewFromCached(string typeString, string tmplName)
        {
            // Example: a cached dialog from template Shop is stored and looked up under
            // "Dialog.Shop".
            string key = typeString + "." + tmplName;

            // The view leaves the cache when it is handed out, so a second open of the same
            // template gets a new view rather than the one already open.
            if (cacheViews.ContainsKey(key))
            {
                UIViewBase view = cacheViews[key];
                cacheViews.Remove(key);
                return view;
            }

            return null;
        }

        /// <summary>
        /// Hides the view and moves it under the inactive cache layer. Only the first view stored
        /// under a key is recorded; a later view for the same key is still hidden and moved, but it
        /// is not added.
        /// </summary>
        private void CacheView(UIViewBase view, string typeString, string tmplName)
        {
            if (view == null)
                return;

            string key = typeString + "." + tmplName;

            view.gameObject.SetActive(false);
            view.transform.SetParent(_cacheLayer.transform);

            if (!cacheViews.ContainsKey(key))
                cacheViews[key] = view;
        }

        /// <summary>
        /// A cache hit skips the template lookup. Either way the view is activated, moved under the
        /// given layer and given initAlpha; screens, dialogs and huds pass 0, so nothing shows
        /// until their enter coroutine sets alpha to 1. Returns null when neither the cache nor a
        /// template with a value supplies a view.
        /// </summary>
        private T AddViewToLayer<T>(RectTransform layer, string typeString, string tmplName, float initAlpha = 1) where T : UIViewBase
        {
            T instView = GetViewFromCached(typeString, tmplName) as T;

            if (instView == null)
            {
                ViewTemplate tmpl = GetViewTemplate(tmplName);

                if (tmpl != null && tmpl.value != null)
                {
                    instView = GenerateView<T>(layer, tmpl.name, tmpl.value);
                    // Stored on the view so that ViewTemplateOf can find the template's cache flag
                    // when the view closes; a view reused from the cache keeps the name it got
                    // here.
                    instView.SetTemplateName(tmpl.name);
                }
            }

            if (instView != null) {
                instView.gameObject.SetActive(true);
                instView.rectTransform.SetParent(layer);
                instView.alpha = initAlpha;
            }

            return instView;
        }

        /// <summary>
        /// Ends a view's time in the manager: OnUnload, removal from the popup sorter, then either
        /// parking or destruction. typeString and tmplName are read only when cache is true.
        /// </summary>
        private void CloseView(UIViewBase view, bool cache = false, string typeString = null, string tmplName = null)
        {
            view.OnUnload();
            _popupSorter.UnregisterChild(view.rectTransform);

            if (cache)
            {
                CacheView(view, typeString, tmplName);
            }
            else
            {
                // Destroying a GameObject takes effect at the end of the frame, so the view is
                // first hidden and moved under the inactive cache layer to take it off screen at
                // once.
                view.gameObject.SetActive(false);
                view.rectTransform.SetParent(_cacheLayer);
                GameObject.DestroyObject(view.gameObject);
            }

            // Resources.UnloadUnusedAssets is started after every close, whether the view was
            // cached or destroyed.
            UnloadUnusedAssets();
        }

        /// <summary>
        /// Re-enables input only when no screen transition is pending and no dialog is closing; a
        /// dialog that is still opening does not hold it back.
        /// </summary>
        void TrySetEnable()
        {
            if (!IsScreenTransiting() && !IsDialogClosing())
                SetEnable ();
        }

        public bool IsTransiting()
        {
            return IsScreenTransiting() || IsDialogClosing();
        }

        public void UnloadUnusedAssets()
        {
            Resources.UnloadUnusedAssets();
        }

        /// <summary>
        /// Lists the current screen first, then the dialogs from lowest to highest sortingOrder;
        /// huds, messages and the loading bar are left out.
        /// </summary>
        public UIViewBase[] GetCurrViews()
        {
            List<UIViewBase> views = new List<UIViewBase>();

            if (_currentScreen != null)
                views.Add(_currentScreen);

            for (int i = 0; i < dialogList.Count; i ++)
                views.Add(dialogList[i].view);

            return views.ToArray();
        }

        /// <summary>
        /// Any open dialog takes priority over the screen, including one that is still opening or
        /// closing.
        /// </summary>
        public UIViewBase GetCurrScreenOrDialog()
        {
            if (GetDialogCount() > 0)
                return GetTopDialog();

            return currentScreen;
        }

        //similar class methods, screen transition
        //---------------------------------------------------------------------------------------------
        ScreenView _previousScreen;
        public ScreenView currentScreen {
            get { return _currentScreen; }
        }

		public ScreenView previousScreen {
            get { return _previousScreen; }
        }

		/// <summary>
		/// A transition lasts from GoToScreen setting _nextScreen until FinishScreenTransition
		/// clears it.
		/// </summary>
		bool IsScreenTransiting()
		{
			return _nextScreen != null;
		}
			
		ScreenView _currentScreen;
		ScreenView _nextScreen;
		/// <summary>
		/// Effect tags from the latest GoToScreen; FinishToScreen reads them a frame later.
		/// </summary>
		string _enterEffectTag;
		string _exitEffectTag;
			
		/// <summary>
		/// Runs once both effects are done, one frame between steps. The old screen gets OnExitEnd
		/// and is then cached or destroyed as its template says; the new screen gets OnEnterEnd and
		/// becomes current, and the old one is kept as previousScreen.
		/// </summary>
		IEnumerator FinishScreenTransition()
		{
			yield return 1;

			if (_currentScreen != null)
			{
				_currentScreen.OnExitEnd();
				yield return 1;

			    CloseView(_currentScreen, ViewTemplateOf(_currentScreen).cache, GetViewTypeString(_currentScreen), _currentScreen.templateName);
				yield return 1;
			}

			_nextScreen.OnEnterEnd();

			_previousScreen = _currentScreen;
			_currentScreen = _nextScreen;
			_nextScreen = null;

            TrySetEnable();
		}

		/// <summary>
		/// Starts both animations together. A side counts as finished at once when it has no
		/// UIViewAnimation or no effect tag, and the old side is finished from the start when there
		/// is no current screen. A completion callback that finds both flags set starts
		/// FinishScreenTransition, and the check at the end covers the case where neither side
		/// animates.
		/// </summary>
		IEnumerator FinishToScreen()
		{
			yield return 1;

			bool currCompleted = false;
			bool nextCompleted = false;

			UIViewAnimation currAn = _currentScreen?.GetComponent<UIViewAnimation> ();
			UIViewAnimation nextAn = _nextScreen.GetComponent<UIViewAnimation> ();

			if (_currentScreen == null)
				currCompleted = true;

			_nextScreen.OnEnterBegin();
			_currentScreen?.OnExitBegin();

			// The new screen was added at alpha 0; it becomes visible here, at the start of its
			// enter effect.
			_nextScreen.alpha = 1;

			if (nextAn != null && !String.IsNullOrEmpty(_enterEffectTag))
			{
				nextAn?.Play (_enterEffectTag, delegate 
				{
					nextCompleted = true;
					if (currCompleted && nextCompleted)
					{
						StartCoroutine(FinishScreenTransition());
					}
				});
			}
			else
				nextCompleted = true;

			if (currAn != null && !String.IsNullOrEmpty(_exitEffectTag))
			{
				currAn.Play (_exitEffectTag, delegate 
				{
					currCompleted = true;
					if (currCompleted && nextCompleted)
					{
						StartCoroutine(FinishScreenTransition());
					}
				});
			}
			else
				currCompleted = true;


			if (currCompleted && nextCompleted)
			{
				StartCoroutine(FinishScreenTransition());
			}
		}

        /// <summary>
        /// Ignored while another screen transition is pending. The new screen is loaded at alpha 0
        /// under the screen layer, and FinishToScreen starts only when the view raises
        /// onLoadEndOfFrame. The listener removes itself, so a later load event of the same reused
        /// view does not restart the transition.
        /// </summary>
        public void GoToScreen(string tmplName, string enterEffectTag = null, string exitEffectTag = null, object args = null)
		{
			// Set to null first so the anonymous method can refer to itself when it removes the
			// listener.
			UnityAction<UIViewBase> OnNextScreenLoaded = null;
			OnNextScreenLoaded = delegate 
			{
				_nextScreen.onLoadEndOfFrame.RemoveListener(OnNextScreenLoaded);
				StartCoroutine(FinishToScreen());
			};

			if (IsScreenTransiting())
				return;
				
			// Input stays off until TrySetEnable at the end of FinishScreenTransition.
			SetDisable();

			_enterEffectTag = enterEffectTag;
			_exitEffectTag = exitEffectTag;

            _nextScreen = AddViewToLayer<ScreenView>(_screenLayer, ViewType.Screen.ToString(), tmplName, 0f);

			_nextScreen.OnLoad(args);

            _nextScreen.onLoadEndOfFrame.AddListener(OnNextScreenLoaded);
		}

		/// <summary>
		/// Plays "enter" on the new screen and "exit" on the old one.
		/// </summary>
		public void GoToScreenNormalEffect(string tmplName, object args = null)
		{
			GoToScreen (tmplName, "enter", "exit", args);
		}

        //similar class methods, dialog transition
        //---------------------------------------------------------------------------------------------
        public bool IsDialogOpening()
        {
            // True while any dialog is between DoPopupDialog and FinishDialogOpenedAfter.
            for (int i = 0; i < dialogList.Count; i ++)
            {
                if (dialogList[i].isOpening)
                    return true;
            }

            return false;
        }

        bool IsDialogClosing()
        {
            for (int i = 0; i < dialogList.Count; i++)
            {
                if (dialogList[i].isClosing)
                    return true;
            }

            return false;
        }

        int GetModalDialogCount()
        {
            int modalCount = 0;
            for (int i = 0; i < dialogList.Count; i++)
            {
                if (dialogList[i].isModal)
                    modalCount++;
            }

            return modalCount;
        }

        /// <summary>
        /// Both overloads rely on List.Find returning null when nothing matches; IndexOf(null) then
        /// gives -1, which the callers treat as not found.
        /// </summary>
        int DialogIndexOf(string name)
        {
            var dgv = dialogList.Find((dg) => { return dg.key == name; });

            return dialogList.IndexOf(dgv);
        }

        int DialogIndexOf(DialogView dlgView)
        {
            var dgv = dialogList.Find((dg) => { return dg.view == dlgView; });

            return dialogList.IndexOf(dgv);
        }

        /// <summary>
        /// index counts modal groups only. With dialogs [modal, non-modal, modal], index 1 returns
        /// the third entry; past the last modal group it returns null.
        /// </summary>
        PopupViewGroup GetModalDialogGroup(int index)
        {
            int realIndex = -1;
            for (int i = 0; i < dialogList.Count; i ++)
            {
                if (dialogList[i].isModal)
                {
                    realIndex++;
                    if (realIndex == index)
                    {
                        return dialogList[i];
                    }
                }
            }

            return null;
        }

        PopupViewGroup GetTopModalDialogGroup()
        {
            for (int i = dialogList.Count - 1; i >= 0; i--)
            {
                if (dialogList[i].isModal)
                {
                    return dialogList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Scans downward from just below dgg and skips groups that are closing, so the overlay is
        /// not handed to a dialog that is itself on its way out.
        /// </summary>
        PopupViewGroup GetOpenModalDialogGroupBelow(PopupViewGroup dgg)
        {
            for (int i = dialogList.IndexOf(dgg) - 1; i >= 0; i--)
            {
                if (dialogList[i].isModal && !dialogList[i].isClosing)
                {
                    return dialogList[i];
                }
            }

            return null;
        }

        /// <summary>
        /// OrderBy is stable, so a new group whose sortingOrder equals existing ones lands after
        /// them: orders [0, 5] plus a new 0 give [0, new 0, 5].
        /// </summary>
        void AddDialogGroup(PopupViewGroup dgg)
        {
            dialogList.Add(dgg);

            dialogList = dialogList.OrderBy((group) => { return group.sortingOrder; }).ToList();
        }

        void RemoveDialogGroup(PopupViewGroup dgg)
        {
            dialogList.Remove(dgg);
        }

        /// <summary>
        /// Hands the popup sorter every dialog and hud transform with its group's sortingOrder,
        /// then sorts. Dialog opens and closes pass true so the overlay is placed again; hud
        /// changes pass false.
        /// </summary>
        void SortPopupViews(bool sortDialogOverlay = false)
        {
            if (dialogList.Count < 1 && hudList.Count < 1)
                return;

            List<int> sortingOrders = new List<int>();
            List<RectTransform> rts = new List<RectTransform>();

            for(int i = 0; i < dialogList.Count; i ++)
            {
                var order = dialogList[i].sortingOrder;

                sortingOrders.Add(order);
                rts.Add(dialogList[i].view.rectTransform);
            }

            for (int i = 0; i < hudList.Count; i ++)
            {
                var order = hudList[i].sortingOrder;

                sortingOrders.Add(order);
                rts.Add(hudList[i].view.rectTransform);
            }

            _popupSorter.SetSortingOrders(rts.ToArray(), sortingOrders.ToArray());
            _popupSorter.Sort();

            // The dimming overlay takes the sorting order of the top modal dialog and is then
            // placed just before it in natural order. The result is that it covers everything
            // beneath that dialog but not the dialog itself. Taking the overlay out shifts the
            // dialog down one place when the overlay stood before it.
            if (sortDialogOverlay)
            {
                var topModalGroup = GetTopModalDialogGroup();
                if (topModalGroup != null && topModalGroup.overlay != null)
                {
                    RectTransform overlayRT = topModalGroup.overlay.GetComponent<RectTransform>();

                    _popupSorter.SetSortingOrder(overlayRT, topModalGroup.sortingOrder);

                    int naturalIdx = _popupSorter.LayerNaturalIndexOf(topModalGroup.view.rectTransform);
                    // Example: with the dialog at natural index 3 and the overlay at 1, the result
                    // is 2; with the overlay at 5, it is 3.
                    int newIdx = _popupSorter.LayerNaturalIndexOf(overlayRT) < naturalIdx ? naturalIdx - 1 : naturalIdx;
                    _popupSorter.SetLayerNaturalIndex(overlayRT, newIdx);
                    _popupSorter.Sort();
                }
            }
        }

        /// <summary>
        /// Reuses the overlay held by the highest group that has one and detaches it there. A new
        /// overlay is cloned from m_ModelOverlayTemplate only when no group holds one. The overlay
        /// then goes to the top modal group, so each popup moves the overlay up rather than adding
        /// another.
        /// </summary>
        void SetupModalOverlay()
        {
            ModalOverlay overlay = null;
            for (int i = dialogList.Count - 1; i >= 0; i --)
            {
                overlay = dialogList[i].overlay;
                if (overlay != null)
                {
                    dialogList[i].overlay = null;
                    break;
                }
            }

            if (overlay == null)
            {
                GameObject obj = GameObject.Instantiate(m_ModelOverlayTemplate.gameObject);

                obj.SetActive(true);
                obj.transform.SetParent(_popupLayer.transform);
                obj.transform.localScale = Vector3.one;

                // Registered on the dialog sorting layer so that SortPopupViews can place it among
                // the dialogs.
                _popupSorter.RegisterChild(obj.transform as RectTransform, PopupSortingLayer.Dialog);

                overlay = obj.GetComponent<ModalOverlay>();
                if (overlay == null)
                    overlay = obj.AddComponent<SolidColorModalOverlay>();

                overlay.SetViewManager(this);
            }

            var topModalGroup = GetTopModalDialogGroup();
            if (topModalGroup != null)
                topModalGroup.overlay = overlay;
        }

        /// <summary>
        /// One frame after the open effect, the dialog gets OnEnterEnd and stops counting as
        /// opening, which lets TrySetEnable succeed if nothing else is pending.
        /// </summary>
        IEnumerator FinishDialogOpenedAfter(PopupViewGroup dlgGroup)
        {
            yield return 1;

            dlgGroup.view.OnEnterEnd();

            dlgGroup.isOpening = false;
            TrySetEnable();
        }

        /// <summary>
        /// Starts a frame after the view's load. If this group holds the overlay, the overlay
        /// starts its enter and a frame passes; then the dialog becomes visible and plays its open
        /// effect, or it finishes at once when it has no animation or no tag.
        /// </summary>
        IEnumerator FinishPopupDialog(PopupViewGroup dlgGroup)
        {
            yield return 1;

            if (dlgGroup.overlay != null)
            {
                dlgGroup.overlay.Enter();
                yield return 1;
            }

            dlgGroup.view.OnEnterBegin();
            dlgGroup.view.alpha = 1;

            UIViewAnimation an = dlgGroup.view.GetComponent<UIViewAnimation>();
            if (an == null || String.IsNullOrEmpty(dlgGroup.openEffectTag))
                StartCoroutine(FinishDialogOpenedAfter(dlgGroup));
            else an?.Play (dlgGroup.openEffectTag, 
                       delegate () {
                           StartCoroutine(FinishDialogOpenedAfter(dlgGroup));
            });
        }

        //use GameObject.Instantiate()
        DialogView DoPopupDialog(string tmplName, bool modal, string effectTag, object args = null)
		{
            // Input is disabled and the view is added at alpha 0. Its group is built with the
            // template's sortingOrder, registered and sorted with the overlay before OnLoad, so it
            // is already in place when it becomes visible. FinishPopupDialog waits for
            // onLoadEndOfFrame.
            PopupViewGroup dlgGroup = null;
            UnityAction<UIViewBase> OnDialogLoaded = null;
            OnDialogLoaded = delegate (UIViewBase v) {
                dlgGroup.view.onLoadEndOfFrame.RemoveListener(OnDialogLoaded);
                StartCoroutine(FinishPopupDialog(dlgGroup));
            };

            SetDisable();

            DialogView instView = AddViewToLayer<DialogView>(_popupLayer, ViewType.Dialog.ToString(), tmplName, 0f);

            // The group key is the generated view name, such as Shop_1, and not the template name.
            dlgGroup = new PopupViewGroup(instView.viewName, modal, instView);
            ViewTemplate tmpl = GetViewTemplate(tmplName);
            dlgGroup.sortingOrder = tmpl.sortingOrder;
            dlgGroup.openEffectTag = effectTag;
            dlgGroup.isOpening = true;

            _popupSorter.RegisterChild(instView.rectTransform, PopupSortingLayer.Dialog);

            AddDialogGroup(dlgGroup);
            SetupModalOverlay();
            SortPopupViews(true);          

			instView.OnLoad(args);
            instView.onLoadEndOfFrame.AddListener(OnDialogLoaded);

            return instView;
		}

        /// <summary>
        /// Steps run a frame apart: OnExitEnd, then the view is cached or destroyed as its template
        /// says. Then the group leaves the list and the remaining dialogs and the overlay are
        /// sorted again before input may come back.
        /// </summary>
        IEnumerator FinishDialogClosedAfter(PopupViewGroup dlgGroup)
        {
            yield return 1;

            dlgGroup.view.OnExitEnd();

            yield return 1;

            CloseView(dlgGroup.view, ViewTemplateOf(dlgGroup.view).cache, GetViewTypeString(dlgGroup.view), dlgGroup.view.templateName);

            dlgGroup.isClosing = false;

            RemoveDialogGroup(dlgGroup);
            SortPopupViews(true);

            TrySetEnable();
        }

        IEnumerator FinishCloseDialog(PopupViewGroup dlgGroup)
        {
            yield return 1;

            // When no modal dialog below this one stays open, the overlay fades out and is
            // unregistered once its exit finishes. Otherwise it is handed down to the nearest one.
            if (dlgGroup.isModal && dlgGroup.overlay != null)
            {
                var belowGroup = GetOpenModalDialogGroupBelow(dlgGroup);
                if (belowGroup == null)
                {
                    // The overlay's sorter entry is dropped when its exit completes, not at this
                    // point.
                    dlgGroup.overlay.Exit ((overlay) => { _popupSorter.UnregisterChild(overlay.GetComponent<RectTransform>()); });
                    dlgGroup.overlay = null;

                    yield return 1;
                }
                else
                {
                    belowGroup.overlay = dlgGroup.overlay;
                    dlgGroup.overlay = null;
                }
            }
                
            dlgGroup.view.OnExitBegin();

            UIViewAnimation an = dlgGroup.view.GetComponent<UIViewAnimation>();
            if (an == null || String.IsNullOrEmpty(dlgGroup.closeEffectTag))
                StartCoroutine(FinishDialogClosedAfter(dlgGroup));
            else an?.Play (dlgGroup.closeEffectTag, 
                       delegate () {
                           StartCoroutine(FinishDialogClosedAfter(dlgGroup));
            });
        }

        /// <summary>
        /// Out-of-range indices are ignored. This covers -1 from a name or view lookup that found
        /// nothing. A dialog that is already closing is not closed again.
        /// </summary>
        void DoCloseDialog(int index, string effectTag)
        {
            if (index < 0 || index > dialogList.Count - 1 || dialogList[index].isClosing)
                return;

            // Input stays off until FinishDialogClosedAfter calls TrySetEnable.
            SetDisable();
                
            var dlgGroup = dialogList[index];
            dlgGroup.closeEffectTag = effectTag;
            dlgGroup.isClosing = true;

            StartCoroutine(FinishCloseDialog(dlgGroup));
        }

        /// <summary>
        /// The count is fixed up front, and groups leave the list only in later coroutines, so
        /// every index stays valid through the loop. Each dialog closes with no effect tag, so none
        /// of them animates.
        /// </summary>
        public void CloseAllDialog()
        {
            int cnt = dialogList.Count;
            for (int i = 0; i < cnt; i ++)
            {
                DoCloseDialog(i, null);
            }
        }

        /// <summary>
        /// Closes the last entry, the one with the highest sortingOrder.
        /// </summary>
        public void CloseTopDialog(string effectTag = null)
        {
            if (dialogList.Count < 1)
                return;

            DoCloseDialog(dialogList.Count - 1, effectTag);
        }

        /// <summary>
        /// dlgName is compared with the group key, which is the generated view name such as Shop_1,
        /// not the template name.
        /// </summary>
        public void CloseDialog(string dlgName, string effectTag = null)
        {
            DoCloseDialog(DialogIndexOf(dlgName), effectTag);
        }

        public void CloseDialogNormalEffect(string dlgName)
        {
            CloseDialog(dlgName, "exit");
        }

        public void CloseDialog(DialogView dlgView, string effectTag = null)
        {
            DoCloseDialog(DialogIndexOf(dlgView), effectTag);
        }

        public void CloseDialogNormalEffect(DialogView dlgView)
        {
            CloseDialog(dlgView, "exit");
        }

        /// <summary>
        /// Dialogs opened here are always modal.
        /// </summary>
        public DialogView PopupDialog(string tmplName, string effectTag = null, object args = null)
        {
            return DoPopupDialog(tmplName, true, effectTag, args);
        }

        public DialogView PopupDialogNormalEffect(string tmplName, object args = null)
        {
            return PopupDialog(tmplName, "enter", args);
        }

        /// <summary>
        /// Index 0 is the dialog with the lowest sortingOrder; an out-of-range index gives null.
        /// </summary>
        public DialogView GetDialog(int index)
        {
            if (index < 0 || index > dialogList.Count - 1)
                return null;

            return dialogList[index].view as DialogView;
        }

        public DialogView GetDialog(string dlgName)
        {
            return GetDialog(DialogIndexOf(dlgName));
        }

        public DialogView GetTopDialog()
        {
            if (dialogList.Count < 1)
                return null;

            return dialogList[dialogList.Count - 1].view as DialogView;
        }

        public int GetDialogCount()
        {
            return dialogList.Count;
        }

        //similar class methods, Hud transition
        //---------------------------------------------------------------------------------------------
        void AddHudGroup(PopupViewGroup hgg)
        {
            // Uses the same stable ordering by sortingOrder as the dialog list.
            hudList.Add(hgg);

            hudList = hudList.OrderBy((group) => { return group.sortingOrder; }).ToList();
        }

        void RemoveHudGroup(PopupViewGroup hgg)
        {
            hudList.Remove(hgg);
        }

        int HudIndexOf(string name)
        {
            var dgv = hudList.Find((dg) => { return dg.key == name; });

            return hudList.IndexOf(dgv);
        }

        int HudIndexOf(HudView hudView)
        {
            var dgv = hudList.Find((dg) => { return dg.view == hudView; });

            return hudList.IndexOf(dgv);
        }

        IEnumerator FinishHudOpenedAfter(PopupViewGroup hudGroup)
        {
            yield return 1;

            hudGroup.view.OnEnterEnd();

            hudGroup.isOpening = false;
        }

        /// <summary>
        /// Follows the dialog open path without the overlay step.
        /// </summary>
        IEnumerator FinishPopupHud(PopupViewGroup hudGroup)
        {
            yield return 1;

            hudGroup.view.OnEnterBegin();
            hudGroup.view.alpha = 1;

            UIViewAnimation an = hudGroup.view.GetComponent<UIViewAnimation>();
            if (an == null || String.IsNullOrEmpty(hudGroup.openEffectTag))
                StartCoroutine(FinishHudOpenedAfter(hudGroup));
            else an?.Play (hudGroup.openEffectTag, 
                       delegate () {
                           StartCoroutine(FinishHudOpenedAfter(hudGroup));
            });
        }

        //use GameObject.Instantiate()
        HudView DoPopupHud(string tmplName, string effectTag, object args = null)
        {
            // Huds never change the input state: no SetDisable here or in DoCloseHud, and no
            // TrySetEnable in their finish coroutines.
            PopupViewGroup hudGroup = null;
            UnityAction<UIViewBase> OnHudLoaded = null;
            OnHudLoaded = delegate (UIViewBase v) {
                hudGroup.view.onLoadEndOfFrame.RemoveListener(OnHudLoaded);
                StartCoroutine(FinishPopupHud(hudGroup));
            };

            HudView instView = AddViewToLayer<HudView>(_popupLayer, ViewType.Hud.ToString(), tmplName, 0f);

            // Built as a non-modal group, so a hud never receives the overlay. The key is the
            // generated view name, which RemoveHud and GetHud compare names against.
            hudGroup = new PopupViewGroup(instView.viewName, false, instView);
            ViewTemplate tmpl = GetViewTemplate(tmplName);
            hudGroup.sortingOrder = tmpl.sortingOrder;
            hudGroup.openEffectTag = effectTag;
            hudGroup.isOpening = true;

            // Huds go on their own sorter layer and are sorted without placing the overlay again.
            _popupSorter.RegisterChild(instView.rectTransform, PopupSortingLayer.Hud);

            AddHudGroup(hudGroup);
            SortPopupViews(false);

            instView.OnLoad(args);
            instView.onLoadEndOfFrame.AddListener(OnHudLoaded);

            return instView;
        }

        /// <summary>
        /// Follows FinishDialogClosedAfter, except that input is not re-enabled.
        /// </summary>
        IEnumerator FinishHudClosedAfter(PopupViewGroup hudGroup)
        {
            yield return 1;

            hudGroup.view.OnExitEnd();

            yield return 1;

            CloseView(hudGroup.view, ViewTemplateOf(hudGroup.view).cache, GetViewTypeString(hudGroup.view), hudGroup.view.templateName);

            hudGroup.isClosing = false;

            RemoveHudGroup(hudGroup);
            SortPopupViews(false);
        }

        IEnumerator FinishCloseHud(PopupViewGroup hudGroup)
        {
            yield return 1;

            hudGroup.view.OnExitBegin();

            UIViewAnimation an = hudGroup.view.GetComponent<UIViewAnimation>();
            if (an == null || String.IsNullOrEmpty(hudGroup.closeEffectTag))
                StartCoroutine(FinishHudClosedAfter(hudGroup));
            else  an?.Play (hudGroup.closeEffectTag, 
                       delegate () {
                           StartCoroutine(FinishHudClosedAfter(hudGroup));
            });
        }

        /// <summary>
        /// Out-of-range indices, including -1 from a failed lookup, are ignored.
        /// </summary>
        void DoCloseHud(int index, string effectTag)
        {
            if (index < 0 || index > hudList.Count - 1)
                return;

            var hudGroup = hudList[index];
            hudGroup.closeEffectTag = effectTag;
            hudGroup.isClosing = true;

            StartCoroutine(FinishCloseHud(hudGroup));
        }

        public HudView AddHud(string tmplName, string effectTag = null, object args = null)
        {
            return DoPopupHud(tmplName, effectTag, args);
        }

        public HudView AddHudNormalEffect(string tmplName, object args = null)
        {
            return AddHud(tmplName, "enter", args);
        }

        //use GameObject.Destroy()
        public void RemoveHud(string viewName, string effectTag = null)
        {
            // viewName is the generated view name used as the group key.
            DoCloseHud(HudIndexOf(viewName), effectTag);
        }

        public void RemoveHud(HudView view, string effectTag = null)
        {
            DoCloseHud(HudIndexOf(view), effectTag);
        }
            
        /// <summary>
        /// Index 0 is the hud with the lowest sortingOrder; an out-of-range index gives null.
        /// </summary>
        public HudView GetHud(int index)
        {
            if (index < 0 || index > hudList.Count - 1)
                return null;

            return hudList[index].view as HudView;
        }

        public HudView GetHud(string hudName)
        {
            return GetHud(HudIndexOf(hudName));
        }

        public HudView GetTopHud()
        {
            if (hudList.Count < 1)
                return null;

            return hudList[hudList.Count - 1].view as HudView;
        }

        public int GetHudCount()
        {
            return hudList.Count;
        }

        //dialog, loadingbar
        //---------------------------------------------------------------------------------------------
        bool _loadingBarShown = false;

        public bool loadingBarShown {
            get { return _loadingBarShown; }
        }

        /// <summary>
        /// Still set after HideLoadingBar; _loadingBarShown, not a null check, tells whether the
        /// bar is on screen.
        /// </summary>
        public UIViewBase loadingBar;

        /// <summary>
        /// Parks the bar in the cache under "UILoadingBar.UILoadingBar", the key ShowLoadingBar
        /// looks up, so the next show reuses this view instead of cloning a new one.
        /// </summary>
        public void HideLoadingBar()
        {
            if (loadingBar == null)
                return;

            CloseView(loadingBar, true, LOADINGBAR_TMPL_NAME, LOADINGBAR_TMPL_NAME);

            _loadingBarShown = false;
        }

        public void ShowLoadingBar(float cancelTime = 8.0f, bool allowAndroidBackCancelDirectly = false)
        {
            // A show while the bar is shown reuses that bar, so one hide removes it.
            if (!_loadingBarShown)
				loadingBar = AddViewToLayer<UILoadingBar>(GetLayer (LayerName.Popup), 
                                                      LOADINGBAR_TMPL_NAME, 
                                                      LOADINGBAR_TMPL_NAME);

            // Runs on every show, whether the bar was reused or new: the bar is registered on the
            // loading sorter layer and sorted, then OnLoad receives the options again.
            loadingBar.ignoreParentInteractable = true;
            _popupSorter.RegisterChild(loadingBar.rectTransform, PopupSortingLayer.Loading);
            _popupSorter.Sort();

            var param = new Dictionary<string, object>{
                {"cancelTime", cancelTime},
                {"allowAdrbackCancelDirectly", allowAndroidBackCancelDirectly}
            };

            loadingBar.OnLoad(param);
            loadingBar.alpha = 1;
            _loadingBarShown = true;
        }

		/// <summary>
		/// Static shortcut through main, so it needs a ViewManager in the scene for main to find.
		/// </summary>
		public static void SetLoadingBar(bool show, float cancelTime = 8.0f, bool allowAndroidBackCancelDirectly = false)
		{
			if (show)
			{
				main.ShowLoadingBar(cancelTime, allowAndroidBackCancelDirectly);
			}
			else {
				main.HideLoadingBar();
			}
		}

        //similar class methods, message
        //---------------------------------------------------------------------------------------------
        List<MessageView> messageViewList = new List<MessageView>();
        /// <summary>
        /// Messages that wait while another one is shown; they are served first in, first out.
        /// </summary>
        List<MessageData> stackedMessageList = new List<MessageData>();

        /// <summary>
        /// _messageOpening covers the frame before the view exists, so a PopupMessage call in that
        /// frame is queued instead of starting a second message.
        /// </summary>
        IEnumerator FinishPopupMessage(MessageData msgData)
        {
            _messageOpening = true;
            yield return 1;

			var msgInst = AddViewToLayer<MessageView>(GetLayer (LayerName.Popup), 
                                                      MESSAGE_TMPL_NAME, MESSAGE_TMPL_NAME);

            _popupSorter.RegisterChild(msgInst.rectTransform, PopupSortingLayer.Message);
            _popupSorter.Sort();
            messageViewList.Add(msgInst);
            _messageOpening = false;

            msgInst.OnLoad(null);

            // The close callback names the view. That view is taken from the list and destroyed
            // rather than cached, then the oldest queued message starts, so only one message is
            // shown at a time.
            msgInst.Show(msgData.msg, msgData.title, msgData.args, (string msgName) => {
                MessageView topView = messageViewList.Find((msgv) => { return msgv.viewName == msgName; });
                messageViewList.Remove(topView);
                CloseView(topView);

                if (stackedMessageList.Count > 0)
                {
                    var smsg = stackedMessageList[0];
                    stackedMessageList.Remove(smsg);
                    StartCoroutine(FinishPopupMessage(smsg));
                }
            });
        }

        bool _messageOpening = false;

        /// <summary>
        /// Queues the message when one is already on screen or on its way there. Otherwise it is
        /// shown on the next frame.
        /// </summary>
        public void PopupMessage(string msg, string title = null, object args = null)
        {
            var message = new MessageData(msg, title, args);
            if (messageViewList.Count > 0 || _messageOpening)
            {
                stackedMessageList.Add(message);
                return;
            }
            StartCoroutine(FinishPopupMessage(message));
        }

		/// <summary>
		/// Static shortcut through main, like SetLoadingBar.
		/// </summary>
		public static void ShowMessage(string msg, string title = null, object args = null)
		{
			main.PopupMessage (msg, title, args);
		}

        //---------------------------------------------------------------------------------------------
        protected virtual void Update()
        {
            // Unity reports the Android back button as KeyCode.Escape; the press is ignored while
            // any finger touches the screen.
            if (Input.GetKeyDown(KeyCode.Escape) && (Input.touchCount < 1)) {
                UIViewBase obj = null;
                // A shown loading bar takes the press first, then the top dialog, then the current
                // screen. Nothing happens if the chosen view is not interactable.
                if (loadingBarShown)
                    obj = loadingBar;
                if (obj == null)
                    obj = GetCurrScreenOrDialog();
                if (obj == null || !obj.IsInteractable())
                    return;

                // Unscaled time keeps the gap independent of Time.timeScale. With the default 0.3,
                // presses at 1.0, 1.2 and 1.35 seconds deliver the first and the third, because
                // 1.2 is only 0.2 after the last delivered press.
                if ((Time.unscaledTime - _lastAndroidBackTime) >= m_AndroidBackInterval)
                {
                    // SendMessage calls OnAndroidBack on every component of the view's GameObject
                    // that defines it; DontRequireReceiver stops a view without one from logging
                    // an error.
                    obj.SendMessage("OnAndroidBack", SendMessageOptions.DontRequireReceiver);
                    _lastAndroidBackTime = Time.unscaledTime;
                }
            }
        }

        /// <summary>
        /// Records the last delivered press, not the last press, so presses dropped inside the gap
        /// do not push the next allowed time back.
        /// </summary>
        private float _lastAndroidBackTime = 0;

	}
}

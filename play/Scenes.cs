/*
 * Builds every scene and prefab the game's scripts need as plain object trees with placeholder
 * content. Register hands PlayerLoop one factory per prefab path and one per scene name, to be
 * called under those names. Small helpers create each object with its name, tag, parent, local
 * position and active state. The scene builders then fill the scripts' inspector fields and point
 * button and toggle listeners straight at script methods. Panels the game shows later are created
 * inactive, so they stay unclickable and off the printed screen until a script activates them.
 */
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Play
{
    /// <summary>
    /// The game's scenes and prefabs, built in code with the plainest content the scripts look up:
    /// names, tags, children, inspector fields and the button wiring the inspector would hold. Art
    /// is a blank placeholder and every inspector text a short placeholder naming its entry.
    /// </summary>
    public static class Scenes
    {
        public static void Register()
        {
            // Each factory builds a fresh root object and returns it; the key is the path a script
            // loads the prefab by.
            PlayerLoop.RegisterPrefab("Prefabs/ScoreManager", () => Make("ScoreManager").AddComponent<ScoreManager>().gameObject);
            PlayerLoop.RegisterPrefab("Prefabs/SceneManager", () => Make("SceneManager").AddComponent<SceneManager>().gameObject);
            PlayerLoop.RegisterPrefab("Prefabs/MusicManager", () =>
            {
                GameObject go = Make("MusicManager");
                go.AddComponent<AudioSource>();
                // The clip is named so that, whenever an AudioSource plays it, Screen lists it as
                // "sound: worldMapMusic".
                go.AddComponent<MusicManager>().worldMapMusic = new AudioClip { name = "worldMapMusic" };
                return go;
            });
            // The same FadePanel builder also puts a fade panel straight into the Splash and
            // Minigame scenes.
            PlayerLoop.RegisterPrefab("Prefabs/FadePanel", FadePanel);
            PlayerLoop.RegisterPrefab("Prefabs/TradeInfoObject", () =>
            {
                // The Trade tag and the 0.6 by 0.6 box collider let the icon be found and clicked.
                // The name and products labels start empty, so Screen skips them until a script
                // fills them.
                GameObject icon = Make("TradeInfoObject", tag: "Trade");
                icon.AddComponent<BoxCollider2D>().size = new Vector2(0.6f, 0.6f);
                icon.AddComponent<SpriteRenderer>();
                Make("TradeSprite", icon.transform).AddComponent<SpriteRenderer>();
                Label("name", icon.transform);
                Label("products", icon.transform);
                return icon;
            });
            // Scene names must match the strings the scripts load, including the underscore in
            // _worldmap.
            PlayerLoop.RegisterScene("Splash", Splash);
            PlayerLoop.RegisterScene("_worldmap", WorldMap);
            PlayerLoop.RegisterScene("Minigame", Minigame);
        }

        static GameObject Make(string name, Transform parent = null, float x = 0, float y = 0, string tag = "Untagged", bool active = true)
        {
            // A child of a RectTransform gets a RectTransform itself, so objects made under the
            // Canvas are UI objects; any other object has a plain Transform.
            var go = new GameObject(name, parent != null && parent is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            go.tag = tag;
            // The parent is set before the position, so x and y are local to the parent, or world
            // coordinates when there is no parent.
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = new Vector3(x, y);
            // Activation is set last, after tag, parent and position are in place.
            go.SetActive(active);
            return go;
        }

        static GameObject Panel(string name, Transform parent, bool active = true)
        {
            // Unlike Make, a panel always gets a RectTransform, sits at its parent's origin and
            // has no tag set.
            var go = new GameObject(name, typeof(RectTransform));
            if (parent != null) go.transform.parent = parent;
            go.transform.localPosition = Vector3.zero;
            go.SetActive(active);
            return go;
        }

        static Text Label(string name, Transform parent, string text = "")
        {
            // Each Text gets its own child object; an empty text is left out of Screen until a
            // script writes one.
            Text label = Panel(name, parent).AddComponent<Text>();
            label.text = text;
            return label;
        }

        static GameObject ButtonObject(string name, Transform parent, Action onClick = null, string label = null, bool active = true)
        {
            GameObject go = Panel(name, parent, active);
            go.AddComponent<Image>();
            Button button = go.AddComponent<Button>();
            // The lambda wraps the Action for the listener; a button built without onClick gets no
            // listener here.
            if (onClick != null) button.onClick.AddListener(() => onClick());
            // The caption sits in a child named Label, so Screen prints it as, for example,
            // "Canvas/HQButton/Label: HQ".
            if (label != null) Label("Label", go.transform, label);
            return go;
        }

        /// <summary>A marker object with a text saying what it is, so the screen shows it while it is active.</summary>
        static GameObject Marker(string name, Transform parent, string text, bool active = true)
        {
            // The marker is built with Make, so it is a UI object only when its parent is one.
            GameObject go = Make(name, parent, active: active);
            Label("Marker", go.transform, text);
            return go;
        }

        /// <summary>
        /// Each sprite is named but otherwise empty; the counted form numbers from 1, so Art("HQ",
        /// 7) gives HQ1 to HQ7.
        /// </summary>
        static Sprite Art(string name) => new Sprite { name = name };
        static Sprite[] Art(string name, int count) => Enumerable.Range(1, count).Select(i => Art(name + i)).ToArray();

        static GameObject FadePanel()
        {
            GameObject go = Make("FadePanel");
            // The Animator is added before Fade, so it is already on the object when Fade is
            // added.
            go.AddComponent<Animator>();
            go.AddComponent<Fade>();
            return go;
        }

        static void Splash()
        {
            // Splash holds only a fade panel and a SceneManager.
            FadePanel();
            Make("SceneManager").AddComponent<SceneManager>();
        }

        /// <summary>Two placeholder entries for every list of texts, so a dialogue has a second line.</summary>
        static void FillTexts(FlavourTexts texts)
        {
            foreach (FieldInfo field in typeof(FlavourTexts).GetFields(BindingFlags.Public | BindingFlags.Instance))
                if (field.FieldType == typeof(string[]))
                    field.SetValue(texts, new[] { field.Name + " 1", field.Name + " 2" });
                else if (field.FieldType == typeof(CharacterTexts[]))
                    field.SetValue(texts, new[] { new CharacterTexts { Text = field.Name + " line 1" }, new CharacterTexts { Text = field.Name + " line 2" } });
        }

        /// <summary>
        /// Each term is built from its name, its effect on risk and its effect on profit, in that
        /// order.
        /// </summary>
        static TradeTerms Term(string name, float risk, float profit) => new TradeTerms { name = name, effectOnRisk = risk, effectOnProfit = profit };

        static void WorldMap()
        {
            // The root is named Canvas because Host prints texts whose path starts with "Canvas/"
            // without a world position; the helpers give its children RectTransforms.
            GameObject canvas = Panel("Canvas", null);
            Transform ui = canvas.transform;

            GameObject header = Panel("Header", ui);
            Label("Products", header.transform);
            Label("Currency", header.transform);
            Label("Week", header.transform);

            // UIManager exists before BuildUI fills its fields, and it is passed there directly.
            UIManager uiManager = Make("UIManager").AddComponent<UIManager>();
            Make("MapManager").AddComponent<MapManager>();

            // The MainCamera tag makes this Camera.main, which Host uses to turn click coordinates
            // into screen points. At z = -10 it sits in front of the z = 0 plane the scene is
            // built on.
            GameObject cameraObject = Make("Main Camera", tag: "MainCamera");
            cameraObject.transform.position = new Vector3(0, 0, -10);
            cameraObject.AddComponent<Camera>();
            cameraObject.AddComponent<CameraShake>();
            cameraObject.AddComponent<CameraManager>();

            FillTexts(Make("FlavourTexts").AddComponent<FlavourTexts>());

            TradeTermCreator terms = Make("TradeTermCreator").AddComponent<TradeTermCreator>();
            // The lists keep the order given, for example Truck, Ship, Plane, with risk and profit
            // effects rising along them.
            terms.modesOfTransport = new[] { Term("Truck", 10, 5), Term("Ship", 20, 10), Term("Plane", 30, 20) }.ToList();
            terms.Incoterms = new[]
            {
                Term("FOB", 10, 5), Term("FAS", 5, 5), Term("EXW", 0, 0), Term("FCA", 10, 5), Term("DAP", 20, 15), Term("DAT", 15, 10),
                Term("CFR", 15, 10), Term("CIP", 25, 15), Term("CIF", 25, 15), Term("DDP", 30, 25), Term("CPT", 15, 10)
            }.ToList();
            terms.paymentMethods = new[]
            {
                Term("Payment Order", 0, 0), Term("Collection", 10, 5), Term("Documentary Credit", 25, 10), Term("Confirmed Documentary Credit", 40, 20)
            }.ToList();

            // Three pictures are made, TradePicture1 to TradePicture3.
            Make("TradeCreator").AddComponent<TradeCreator>().TradePictures = Art("TradePicture", 3);

            // All three build under the Canvas; BuildTradeWindow also makes TradeManager, and
            // BuildSummary makes SummaryManager.
            BuildTradeWindow(ui);
            BuildUI(uiManager, ui);
            BuildSummary(ui);

            // The arguments after the name are world x and y, unlock level, star level, demand as
            // a min-max pair, then the countries; Europe, for example, unlocks at 0 with demand 20
            // to 100.
            Continent("Europe", -0.5f, 2.4f, 0, 1, new Vector2(20, 100), "Sweden", "Germany", "London", "Spain", "Ukraine");
            Continent("N-America", -5.5f, 2.2f, 2, 2, new Vector2(50, 150), "Canada", "Los Angeles", "New York", "Mexico");
            Continent("S-America", -4f, -2.2f, 3, 3, new Vector2(80, 200), "Brazil", "Argentina", "Chile", "Colombia");
            Continent("Africa", 0f, -1.6f, 4, 3, new Vector2(100, 250), "Algeria", "Egypt", "Kenya", "Ghana", "South Africa");
            Continent("Asia", 5f, -1.2f, 5, 4, new Vector2(150, 300), "Japan", "India", "China", "South Korea");
            Continent("Russia", 5f, 2.6f, 6, 5, new Vector2(200, 400), "Moscow", "St. Petersburg", "Novosibirsk", "Yekaterinburg");
        }

        /// <summary>
        /// These are country positions relative to their continent, one per country in order, so a
        /// continent takes at most five countries.
        /// </summary>
        static readonly Vector2[] countrySpots = { new Vector2(-1, 0.6f), new Vector2(1, 0.6f), new Vector2(-1, -0.6f), new Vector2(1, -0.6f), new Vector2(0, -0.9f) };

        static void Continent(string name, float x, float y, int unlockLevel, int starLevel, Vector2 demand, params string[] countries)
        {
            GameObject go = Make(name, null, x, y, "Continent");
            // The 3.4 by 2.6 collider spans, for Europe at (-0.5, 2.4), x from -2.2 to 1.2 and y
            // from 1.1 to 3.7, so a click at the continent's centre hits it.
            go.AddComponent<BoxCollider2D>().size = new Vector2(3.4f, 2.6f);
            Label("LevelText", go.transform);
            ContinentScript continent = go.AddComponent<ContinentScript>();
            continent.unlockLevel = unlockLevel;
            continent.starLevel = starLevel;
            continent.minMaxDemand = demand;
            // Lock, Demand and Glow are markers, so the screen shows (locked), (demand) and (glow)
            // while the scripts keep them active.
            continent.lockIcon = Marker("Lock", go.transform, "(locked)");
            continent.lockIcon.AddComponent<Animator>();
            continent.demandIcon = Marker("Demand", go.transform, "(demand)");
            continent.glow = Marker("Glow", go.transform, "(glow)");
            continent.starsHolder = Make("Stars", go.transform);
            // Five stars, Star1 to Star5, all sit under the Stars holder.
            continent.stars = Enumerable.Range(1, 5).Select(i => Make("Star" + i, continent.starsHolder.transform)).ToArray();
            // Only Europe gets the HQBase sprite, 0.2 above its centre.
            if (name == "Europe") Make("HQBase", go.transform, 0, 0.2f).AddComponent<SpriteRenderer>();
            continent.Countries = countries.Select((country, i) =>
            {
                GameObject c = Make(country, go.transform, countrySpots[i].x, countrySpots[i].y);
                // Risk rises by 2 with each position: in Europe, Sweden 2, Germany 4, London 6,
                // Spain 8 and Ukraine 10. Sweden sits at local (-1, 0.6), which is world (-1.5,
                // 3.0).
                c.AddComponent<Country>().countryRisk = 2 + i * 2;
                c.GetComponent<Country>().description = country + " description";
                return c;
            }).ToArray();
        }

        static void BuildTradeWindow(Transform ui)
        {
            TradeManager trade = Make("TradeManager").AddComponent<TradeManager>();
            // The window starts inactive; TradeManager is given it, and its Close button calls
            // HideTrade.
            GameObject window = Panel("TradeWindow", ui, false);
            Transform w = window.transform;
            trade.tradeWindow = window;
            ButtonObject("Close", w, trade.HideTrade, "Close");
            trade.riskNeedle = Panel("RiskNeedle", w);
            trade.tradePageIndicator = Panel("PageIndicator", w);
            trade.buyerInfo = Panel("BuyerInfo", w);
            trade.buyerInfoText = Label("BuyerInfoText", trade.buyerInfo.transform);
            trade.buyerConditionText = Label("BuyerCondition", trade.buyerInfo.transform);
            trade.summary = Panel("Summary", w);
            Label("SummaryText", trade.summary.transform);
            trade.riskText = Label("Risk", w);
            trade.profitText = Label("Profit", w);
            trade.termText = Label("Term", w);
            // Index i in these arrays and in the four arrays below refers to the same option,
            // whose objects are named Toggle(i+1) and InfoButton(i+1).
            Action[] onToggle = { trade.Toggle1, trade.Toggle2, trade.Toggle3, trade.Toggle4 };
            Action[] onInfo = { trade.InfoButton1, trade.InfoButton2, trade.InfoButton3, trade.InfoButton4 };
            trade.tradeToggles = new GameObject[4];
            trade.effectsOnRisk = new Text[4];
            trade.effectsOnProfit = new Text[4];
            trade.infoButtons = new GameObject[4];
            ToggleGroup group = window.AddComponent<ToggleGroup>();
            // With switch-off allowed, the chosen toggle can be turned off again, leaving none
            // chosen.
            group.allowSwitchOff = true;
            for (int i = 0; i < 4; i++)
            {
                GameObject toggle = Panel("Toggle" + (i + 1), w);
                toggle.AddComponent<Image>();
                // The Action is copied on each pass so each listener calls its own method. The
                // listener ignores the new value, so turning a toggle on or off both call it.
                Action call = onToggle[i];
                toggle.AddComponent<Toggle>().onValueChanged.AddListener(on => call());
                toggle.GetComponent<Toggle>().group = group;
                ((RectTransform)toggle.transform).anchoredPosition = new Vector2(0, 120 - i * 80);
                Label("Label", toggle.transform);
                trade.effectsOnRisk[i] = Label("RiskEffect", toggle.transform);
                trade.effectsOnProfit[i] = Label("ProfitEffect", toggle.transform);
                trade.tradeToggles[i] = toggle;
                trade.infoButtons[i] = ButtonObject("InfoButton" + (i + 1), w, onInfo[i]);
            }
            trade.effectsOnRiskAndProfit = new GameObject[0];
            trade.lArrow = ButtonObject("LeftArrow", w, trade.PreviousPage);
            trade.rArrow = ButtonObject("RightArrow", w, trade.NextPage);
            trade.accept = ButtonObject("Accept", w, trade.AcceptTrade, "Accept");
            trade.pages = new[] { new Page(), new Page(), new Page() };
        }

        static void BuildUI(UIManager manager, Transform ui)
        {
            // HQButton, NextWeekButton and SettingsButton get no listener here; their Animator and
            // markers are added alongside.
            GameObject hqButton = ButtonObject("HQButton", ui, label: "HQ");
            hqButton.AddComponent<Animator>();
            manager.hqImage = hqButton.GetComponent<Image>();
            Marker("TutorialHand", hqButton.transform, "(hand)");
            Marker("Glow", hqButton.transform, "(glow)");
            manager.hqButton = hqButton;
            // The HQ sprites run from HQ1 to HQ7.
            manager.hqs = Art("HQ", 7);
            manager.nextWeekButton = ButtonObject("NextWeekButton", ui, label: "Next Week");
            Marker("TutorialHand", manager.nextWeekButton.transform, "(hand)");
            manager.settingsButton = ButtonObject("SettingsButton", ui, label: "Settings");
            manager.zoomOut = Marker("ZoomOut", ui, "(zoom out)");

            // The options panel starts hidden and its buttons get no listeners here; the Music &
            // Sounds toggle starts on.
            GameObject options = Panel("OptionsPanel", ui, false);
            ButtonObject("Close", options.transform, label: "Close");
            ButtonObject("Quit Game", options.transform, label: "Quit Game");
            ButtonObject("Reset Game", options.transform, label: "Reset Game");
            GameObject music = Panel("Music & Sounds", options.transform);
            music.AddComponent<Toggle>().isOn = true;
            Label("Label", music.transform, "Music & Sounds");
            manager.OptionsPanel = options;

            GameObject hq = Panel("HQPanel", ui, false);
            Label("HQLevel", hq.transform);
            Label("HQProduction", hq.transform);
            Label("HQCost", hq.transform);
            // Update is the one HQ panel button wired here, to UpdateHQ.
            ButtonObject("Update", hq.transform, manager.UpdateHQ, "Update");
            ButtonObject("Close", hq.transform, label: "Close");
            manager.HQPanel = hq;

            // The whole panel is the button that starts a new game: UIManager looks it up while the panel is hidden.
            GameObject stats = ButtonObject("Stats", ui, label: "New Game", active: false);
            Label("StatHeader", stats.transform);
            // The HQ Level text starts as its own prefix, so Screen shows it as soon as the panel
            // is active.
            Label("HQLevel", stats.transform, "HQ Level: ");
            Label("Trades Successful", stats.transform);
            Label("Trades Failed", stats.transform);
            Label("Title", stats.transform);
            manager.Stats = stats;

            GameObject character = Panel("TutorialCharacter", ui);
            character.AddComponent<Animator>();
            Label("InfoText", character.transform);
            Panel("dark_bg", character.transform);
            ButtonObject("Button", character.transform);
            // MoneyShower and the three hands below start hidden.
            manager.moneyShower = Panel("MoneyShower", character.transform, false);
            manager.CharacterObject = character;
            manager.productsHand = Marker("ProductsHand", ui, "(hand)", false);
            manager.riskHand = Marker("RiskHand", ui, "(hand)", false);
            manager.profitHand = Marker("ProfitHand", ui, "(hand)", false);
        }

        static void BuildSummary(Transform ui)
        {
            SummaryManager summary = Make("SummaryManager").AddComponent<SummaryManager>();
            // The popup starts hidden and serves as both panel and centerObj.
            GameObject popup = Panel("SummaryPopup", ui, false);
            summary.summaryPopup = popup;
            summary.panel = (RectTransform)popup.transform;
            summary.centerObj = (RectTransform)popup.transform;
            summary.ScrollContentParent = Panel("Content", popup.transform).transform;
            // HeaderText sits in a HeaderBox that, like Conclusion, is under Content, the parent
            // given as ScrollContentParent.
            summary.headerText = Label("HeaderText", Panel("HeaderBox", summary.ScrollContentParent).transform);
            summary.SummaryConclusionObj = Panel("Conclusion", summary.ScrollContentParent);
            Label("Total", summary.SummaryConclusionObj.transform);
            summary.acceptButton = ButtonObject("Accept", popup.transform, label: "Accept").GetComponent<Button>();
            // Entries, coins and transports are made with MakePrefab from factories, as the
            // path-registered prefabs are. Each entry has Trade, flavourtext and Profit texts and
            // a Status image.
            summary.tradeInfoObj = PlayerLoop.MakePrefab(() =>
            {
                GameObject entry = Panel("SummaryEntry", null);
                Label("Trade", entry.transform);
                Label("flavourtext", entry.transform);
                Label("Profit", entry.transform);
                Panel("Status", entry.transform).AddComponent<Image>();
                return entry;
            });
            summary.coin = PlayerLoop.MakePrefab(() => { GameObject coin = Panel("Coin", null); coin.AddComponent<Image>(); return coin; });
            summary.transport = PlayerLoop.MakePrefab(() =>
            {
                // The transport is tagged Transport and built with Make, so it is a world object
                // whose texts print with a position.
                GameObject vehicle = Make("Transport", tag: "Transport");
                vehicle.AddComponent<Animator>();
                Label("Name", vehicle.transform);
                Make("Icon", Make("Card", vehicle.transform).transform).AddComponent<SpriteRenderer>();
                Make("StatusIcon", vehicle.transform).AddComponent<SpriteRenderer>();
                Make("Place", Make("Blip", vehicle.transform).transform);
                return vehicle;
            });
            // There is a single sprite for each vehicle, then TradeStatus1 to TradeStatus3 and
            // TradeSuccess1 to TradeSuccess2.
            summary.truckIcon = Art("Truck");
            summary.shipIcon = Art("Ship");
            summary.planeIcon = Art("Plane");
            summary.tradeStatus = Art("TradeStatus", 3);
            summary.tradeSuccess = Art("TradeSuccess", 2);
        }

        static void Minigame()
        {
            FadePanel();
            Transform ui = Panel("Canvas", null).transform;
            // The master is made first because the texts, player, spawners and end screen are all
            // given it.
            MinigameMaster master = Make("MinigameMaster").AddComponent<MinigameMaster>();
            master.TimerText = Label("Timer", ui);
            master.PickupText = Label("Pickups", ui, "0");
            master.ExtraTimeAnimatedText = FadingText("ExtraTimeText", ui, "+5");
            master.ProductPickupAnimatedText = FadingText("ProductPickupText", ui, "+");

            GameObject belt = Make("ConveyorBelt", null, 0, -3, "ConveyorBelt");
            // The belt is a solid 20 by 1 collider, spanning x -10 to 10 and y -3.5 to -2.5.
            belt.AddComponent<BoxCollider2D>().size = new Vector2(20, 1);
            GameObject edge = Make("ConveyorBeltEdge", null, -10.5f, -2, "ConveyorBeltEdge");
            // The edge is a 1 by 2 trigger at x -10.5, covering x -11 to -10, just past the belt's
            // left end.
            Trigger(edge, 1, 2);
            GameObject obstacleDestroyer = Make("ObstacleDestroyer", null, -14, -4, "ObstacleDestroyer");
            // ObstacleDestroyer is solid, covering x -16 to -12. PickupDestroyer is a 2 by 12
            // trigger covering x -13 to -11 and y -6 to 6.
            obstacleDestroyer.AddComponent<BoxCollider2D>().size = new Vector2(4, 6);
            Trigger(Make("PickupDestroyer", null, -12, 0, "PickupDestroyer"), 2, 12);
            // Product is an empty object at (-7, 4).
            Make("Product", null, -7, 4);

            GameObject playerObject = Make("Player", null, -5, -2, "Player");
            Rigidbody2D body = playerObject.AddComponent<Rigidbody2D>();
            // With x and rotation frozen, the player can move only up and down.
            body.constraints = RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezeRotation;
            playerObject.AddComponent<BoxCollider2D>();
            playerObject.AddComponent<Animator>();
            Label("Marker", playerObject.transform, "(player)");
            Player player = playerObject.AddComponent<Player>();
            player.master = master;
            player.ExtraTimeAnimatedText = master.ExtraTimeAnimatedText;
            player.PickupAnimatedText = master.ProductPickupAnimatedText;

            GameObject jump = ButtonObject("JumpButton", ui);
            // Jump gets the player's body; Host's press and release commands send OnPointerDown
            // and OnPointerUp to this JumpButton object.
            jump.AddComponent<Jump>().player = body;
            jump.AddComponent<JumpButton>();
            master.JumpButton = jump;

            // The Pipe and both spawners sit at x 9, on the right side of the scene.
            Make("Pipe", null, 9, -1).AddComponent<Animator>();
            ObstacleSpawner obstacles = Make("ObstacleSpawner", null, 9, -2).AddComponent<ObstacleSpawner>();
            obstacles.master = master;
            // There is a single obstacle kind.
            obstacles.obstacleArray = new[] { PlayerLoop.MakePrefab(Obstacle) };

            PickupSpawner pickups = Make("PickupSpawner", null, 9, -2).AddComponent<PickupSpawner>();
            pickups.master = master;
            pickups.productPickup = PlayerLoop.MakePrefab(() => Pickup("ProductPickup", "(product)"));
            pickups.timePickup = PlayerLoop.MakePrefab(() => Pickup("TimePickup", "(time)"));
            // The pickup sprites run from Pickup1 to Pickup3.
            pickups.pickupSprites = Art("Pickup", 3);

            // The end screen starts hidden; its Continue button calls TransferScore.
            GameObject endObject = Panel("EndScreen", ui, false);
            EndScreen end = endObject.AddComponent<EndScreen>();
            end.master = master;
            end.timeScore = Label("TimeScore", endObject.transform);
            end.weeklyProduction = Label("WeeklyProduction", endObject.transform);
            end.productsCollected = Label("ProductsCollected", endObject.transform);
            end.totalEarned = Label("TotalEarned", endObject.transform);
            ButtonObject("Continue", endObject.transform, master.TransferScore, "Continue");
            master.EndScreen = endObject;

            GameObject start = Panel("StartScreen", ui);
            // StartGame runs before the start screen hides itself.
            ButtonObject("StartButton", start.transform, () => { master.StartGame(); start.SetActive(false); }, "Start");

            MinigameTutorialManager tutorial = Make("MinigameTutorialManager").AddComponent<MinigameTutorialManager>();
            GameObject character = Panel("TutorialCharacter", ui);
            character.AddComponent<Animator>();
            Label("InfoText", character.transform);
            ButtonObject("Button", character.transform);
            tutorial.tutorialCharacter = character;
            // The hand and dark background start active and the timer background hidden; two
            // placeholder lines make up the tutorial dialogue.
            tutorial.tutorialHand = Marker("TutorialHand", ui, "(hand)");
            tutorial.darkbg = Panel("DarkBg", ui);
            tutorial.timerbg = Panel("TimerBg", ui, false);
            tutorial.mgTutorial = new[] { new CharacterTexts { Text = "mgTutorial line 1" }, new CharacterTexts { Text = "mgTutorial line 2" } };
        }

        static GameObject FadingText(string name, Transform ui, string text)
        {
            Text label = Label(name, ui, text);
            // A CanvasRenderer and a TextFader go on the label, which then starts hidden.
            label.gameObject.AddComponent<CanvasRenderer>();
            label.gameObject.AddComponent<TextFader>();
            label.gameObject.SetActive(false);
            return label.gameObject;
        }

        static void Trigger(GameObject go, float width, float height)
        {
            BoxCollider2D box = go.AddComponent<BoxCollider2D>();
            box.size = new Vector2(width, height);
            // A trigger reports overlaps instead of blocking movement.
            box.isTrigger = true;
        }

        /// <summary>A crate held on the belt by its constraints, with a solid top to land on and a trigger front that kills.</summary>
        static GameObject Obstacle()
        {
            GameObject go = Make("Obstacle", tag: "Obstacle");
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            body.constraints = RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<Obstacle>();
            Label("Marker", go.transform, "(crate)");
            // Both children carry the Obstacle tag, so a tag check on either matches. Top is a
            // solid 0.9 by 0.2 strip at y 0.5, and Front is a 1 by 0.9 trigger just below the
            // centre.
            Make("Top", go.transform, 0, 0.5f, "Obstacle").AddComponent<BoxCollider2D>().size = new Vector2(0.9f, 0.2f);
            Trigger(Make("Front", go.transform, 0, -0.05f, "Obstacle"), 1, 0.9f);
            return go;
        }

        static GameObject Pickup(string tag, string marker)
        {
            // The tag equals the name, ProductPickup or TimePickup.
            GameObject go = Make(tag, tag: tag);
            Label("Marker", go.transform, marker);
            Trigger(go, 0.5f, 0.5f);
            go.AddComponent<SpriteRenderer>();
            go.AddComponent<ParticleSystem>();
            Rigidbody2D body = go.AddComponent<Rigidbody2D>();
            // Kinematic, so gravity doesn't act and the fixed velocity of 4 to the left moves it.
            // From the spawners' x of 9 to the PickupDestroyer at x -12 is 21 units, about 5.25
            // seconds.
            body.bodyType = RigidbodyType2D.Kinematic;
            body.velocity = new Vector2(-4, 0);
            go.AddComponent<Pickup>();
            return go;
        }
    }
}

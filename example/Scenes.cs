// The scenes and resources as the editor would hold them: objects, components and field values,
// with blank art. Build order (scene index) is the order of registration.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// These counts equal GlobalsSingleton's per-car (8), per-rim (6) and per-circuit (9) array
    /// lengths, so keep both in step when adding a car, rim or circuit.
    /// </summary>
    public const int Cars = 8, Rims = 6, Circuits = 9;

    /// <summary>
    /// Scenes get indexes in call order: Intro 0, Home 1, LevelSelection 2, GameScene 3,
    /// MultiGameScene 4, Map_0 to Map_8 as 5 to 13, and InfinityMap 14. Moving a line here
    /// renumbers every scene after it.
    /// </summary>
    public static void Register()
    {
        Engine.RegisterScene("Intro", Intro);
        Engine.RegisterScene("Home", Home);
        Engine.RegisterScene("LevelSelection", LevelSelection);
        Engine.RegisterScene("GameScene", GameScene);
        Engine.RegisterScene("MultiGameScene", MultiGameScene);
        for (int i = 0; i < Circuits; i++)
        {
            // A for loop shares one variable across iterations, so each lambda needs its own copy.
            // Capturing i directly would make every Map_ factory see 9 once the loop ends.
            int map = i;
            Engine.RegisterScene("Map_" + map, () => Map(map));
        }
        Engine.RegisterScene("InfinityMap", InfinityMap);
        for (int i = 0; i < Cars; i++)
        {
            int car = i;
            // Each car has two resources: the plain race car under cars/ and the networked one
            // under Vehicles/, which is built on the same Car.
            Engine.RegisterResource("cars/Car_" + car, () => Car(car));
            Engine.RegisterResource("Vehicles/Car_" + car, () => OnlineCar(car));
        }
        Engine.RegisterResource("InappSingleton", InappSingletonPrefab);
        Engine.RegisterResource("PlayServiceManager", () => Obj("PlayServiceManager").AddComponent<PlayServiceManager>().gameObject);
        Engine.RegisterResource("ServerManager", ServerManagerPrefab);
        Engine.RegisterResource("DefaultPromoPicture", () => new Texture2D(64, 64));
        // The store catalogue mirrors Products, with the id reused as title and Android id, and
        // every product consumable. LocalizedPrice is text such as "0.99 EUR", while ActualPrice
        // keeps the bare "0.99".
        foreach (InappSingleton.BankProduct p in Products)
        {
            UM_InAppPurchaseManager.InAppProducts.Add(new UM_InAppProduct
            {
                id = p.id, Title = p.id, Description = p.description, LocalizedPrice = p.price + " EUR",
                ActualPrice = p.price, CurrencyCode = "EUR", IsConsumable = true, AndroidId = p.id
            });
        }
    }

    // The bank's offers: the store lists them, InappSingleton pays their rewards.
    static readonly InappSingleton.BankProduct[] Products =
    {
        new InappSingleton.BankProduct { id = "moneypacka", description = "A pocket of cash", price = "0.99", Reward = 5000, TicketReward = 1 },
        new InappSingleton.BankProduct { id = "moneypackb", description = "A bag of cash", price = "2.99", Reward = 20000, TicketReward = 3 },
        new InappSingleton.BankProduct { id = "moneypackc", description = "A case of cash", price = "4.99", Reward = 50000, TicketReward = 6 },
        new InappSingleton.BankProduct { id = "moneypackd", description = "The vault, with 30 upgrade points", price = "9.99", Reward = 150000, TicketReward = 15 }
    };

    // Helpers: an object (under a parent), a component on a new object, UI pieces.
    public static GameObject Obj(string name, Component parent = null, string tag = null)
    {
        // SetParent with false keeps the new object's local position, rotation and scale as they
        // are instead of preserving its world placement. A tag is set only when one is given.
        GameObject go = new GameObject(name);
        if (parent != null)
            go.transform.SetParent(parent.transform, false);
        if (tag != null)
            go.tag = tag;
        return go;
    }

    public static T New<T>(string name, Component parent = null) where T : Component
    {
        return Obj(name, parent).AddComponent<T>();
    }

    public static Text Label(string name, Component parent, string text = "")
    {
        Text t = New<Text>(name, parent);
        t.text = text;
        return t;
    }

    /// <summary>
    /// The default alpha of 0 makes a hidden panel that neither takes input nor blocks raycasts.
    /// Any alpha above 0, such as 1, makes it visible, interactable and blocking.
    /// </summary>
    public static CanvasGroup Panel(string name, Component parent = null, float alpha = 0f)
    {
        CanvasGroup cg = New<CanvasGroup>(name, parent);
        cg.alpha = alpha;
        cg.interactable = alpha > 0;
        cg.blocksRaycasts = alpha > 0;
        return cg;
    }

    public static Button Btn(string name, Component parent = null, UnityAction click = null)
    {
        // The Image gives the button a Graphic, which UI raycasts need to hit it.
        Button b = New<Button>(name, parent);
        b.gameObject.AddComponent<Image>();
        if (click != null)
            b.onClick.AddListener(click);
        return b;
    }

    public static AudioSource Sound(string name, Component parent, float length = 1f)
    {
        // The clip takes the object's name and the given length.
        AudioSource s = New<AudioSource>(name, parent);
        s.clip = new AudioClip(name, length);
        return s;
    }

    /// <summary>
    /// make receives 0 to count - 1 in order, and a count of 0 or less gives an empty list.
    /// </summary>
    public static List<T> Many<T>(int count, Func<int, T> make)
    {
        List<T> list = new List<T>();
        for (int i = 0; i < count; i++)
            list.Add(make(i));
        return list;
    }

    // The bank panel's offers, one button a product.
    static void BankOffers(CanvasGroup bank)
    {
        foreach (InappSingleton.BankProduct p in Products)
        {
            // One button per entry of Products, in the array's order, each named Bank_ plus the
            // product id.
            Button buy = Btn("Bank_" + p.id, bank);
            InapItem item = buy.gameObject.AddComponent<InapItem>();
            // The listener is added before id is set, which is harmless because it only runs on a
            // click. The Description and Price labels are children of the button and start empty.
            buy.onClick.AddListener(item.TryToBuyThisItem);
            item.id = p.id;
            item.Description = Label("Description", item);
            item.Price = Label("Price", item);
        }
    }

    /// <summary>
    /// The EventSystem and its input module share one object, and the module is what gets returned.
    /// </summary>
    public static StandaloneInputModule EventSystemObject()
    {
        GameObject go = Obj("EventSystem");
        go.AddComponent<EventSystem>();
        return go.AddComponent<StandaloneInputModule>();
    }

    // A car's body and rims, for the garage and the race cars.
    public static RCC_CarControllerV3 CarModel(int car, Component parent = null)
    {
        // The body gets a material named CarPaint and a BodyPainter. Each Rim_k child carries a
        // JanteID of k, so a rim is found by its number, 0 to 5, not by its position.
        RCC_CarControllerV3 controller = New<RCC_CarControllerV3>("Car_" + car, parent);
        GameObject body = Obj("Body", controller);
        body.AddComponent<Renderer>().sharedMaterial = new Material { name = "CarPaint" };
        body.AddComponent<BodyPainter>();
        for (int rim = 0; rim < Rims; rim++)
            New<JanteID>("Rim_" + rim, controller).ThisJanteId = rim;
        return controller;
    }

    static GameObject Car(int car)
    {
        // The race car is the garage model plus the Player tag, physics components, the drift
        // indicator and ApplySingletonValues.
        RCC_CarControllerV3 controller = CarModel(car);
        GameObject go = controller.gameObject;
        go.tag = "Player";
        go.AddComponent<Rigidbody>();
        go.AddComponent<Collider>();
        go.AddComponent<DriftIndicator>();
        go.AddComponent<ApplySingletonValues>();
        return go;
    }

    // The online car is the race car made networked by the project's own editor tool.
    static GameObject OnlineCar(int car)
    {
        // CreateCar gets the finished race car. The CreateOnlineCars object is created with no
        // parent, as a separate root object.
        GameObject go = Car(car);
        New<CreateOnlineCars>("CreateOnlineCars").CreateCar(go);
        return go;
    }

    static GameObject InappSingletonPrefab()
    {
        InappSingleton inapp = New<InappSingleton>("InappSingleton");
        inapp.CashSound = new AudioClip("Cash", 1f);
        // Each product is copied into a new BankProduct with currency_code EUR added, so the
        // shared Products entries are not the ones in the list.
        foreach (InappSingleton.BankProduct p in Products)
            inapp.BankProducts.Add(new InappSingleton.BankProduct { id = p.id, description = p.description, price = p.price, currency_code = "EUR", Reward = p.Reward, TicketReward = p.TicketReward });
        return inapp.gameObject;
    }

    static GameObject ServerManagerPrefab()
    {
        ServerManager server = New<ServerManager>("ServerManager");
        // Fixed values for the blank scene: game id 42, AdMob as the default network and a store
        // link.
        server.GameID = 42;
        server.defaultAdNetwork = "admob";
        server.defaultMarketUrl = "market://details?id=com.example.otherdriftgame";
        return server.gameObject;
    }

    static void Intro()
    {
        EventSystemObject();
        New<Intro>("Intro");
        // The label is created without a parent, as a root object with LoopFadeText on it.
        Label("Loading", null, "Loading...").gameObject.AddComponent<LoopFadeText>();
    }
}

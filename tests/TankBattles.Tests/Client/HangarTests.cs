/*
 * Drives the client hangar screen end to end against the meta server. Each test registers a fresh
 * admin-listed player, clicks tiles, slots, tabs and dialog buttons through GameClient, then reads
 * the AccountDto the client holds once the server has replied. Setup that is not under test goes
 * straight through the game's MetaClient via Prepare, which installs the returned account and runs
 * one frame before any UI lookup. Most steps use _c.Act with a predicate on the account, so
 * assertions run only after the reply has landed. Costs are checked against the shared Prices,
 * CrewRules, Outfit and VehicleTrees tables rather than fixed numbers.
 */
using TankBattles.Client.Audio;
using TankBattles.Client.UI;
using TankBattles.Shared.Content;
using TankBattles.Shared.Economy;
using TankBattles.Shared.Protocol;
using UnityEngine.UIElements;
using UnityStandIn;
using Xunit;

namespace TankBattles.Tests.Client;

/// <summary>The hangar jobs, clicked on the HangarScreen that GameApp builds, checked on the account the meta stand-in returns.</summary>
[Collection(ClientCollection.Name)]
public sealed class HangarTests : IDisposable
{
    /// <summary>
    /// Ms1 and Traktor are selected without buying, so a fresh account must already own them; Bt2
    /// has to be researched and bought first.
    /// </summary>
    const string Ms1 = "ussr:ms1", Traktor = "germany:ltraktor", Bt2 = "ussr:bt2";
    readonly GameClient _c;

    /// <summary>
    /// xUnit builds a new instance for each fact, so every fact gets its own client and freshly
    /// registered account. Adding the nick to the admin list before registering lets AdminGrant
    /// calls for this player be accepted.
    /// </summary>
    public HangarTests(ClientMeta meta)
    {
        _c = GameClient.Start(meta.Url);
        var nick = GameClient.NewNick();
        meta.Options.Admins.Add(nick); // the admin grant sets an exact balance
        _c.Register(nick);
    }

    public void Dispose() => _c.Dispose();

    /// <summary>
    /// Re-read on every access, so a value captured before an Act is a snapshot, and later reads
    /// see the server's reply.
    /// </summary>
    AccountDto Account => _c.App.Account;
    /// <summary>
    /// Null when the vehicle is not owned, which tests use to detect a purchase or a sale.
    /// </summary>
    OwnedVehicleDto Owned(string id) => Account.Vehicles.FirstOrDefault(v => v.VehicleId == id);

    /// <summary>A precondition through the game's MetaClient, handed to the client as HangarScreen.Act does.</summary>
    void Prepare(HangarRequest request)
    {
        // Await blocks until the request completes. The reply's account replaces the client's, and
        // one frame lets the hangar rebuild before the next click looks up elements.
        var resp = _c.Await(() => _c.App.Meta.Hangar(request));
        _c.App.SetAccount(resp.Account);
        _c.Frames(1);
    }

    /// <summary>
    /// Matches the tile's name label against the catalog short name, skipping label-less empty
    /// tiles. First throws if the vehicle has no tile under the current filters.
    /// </summary>
    VisualElement Tile(string vehicleId)
        => _c.All<VisualElement>("carousel-tile").First(t => t.Q<Label>(className: "carousel-tile__name")?.text == Catalog.FindVehicle(vehicleId).ShortName);

    /// <summary>Slots under the tank: 5 modules, 3 equipment, the shells, 3 consumables.</summary>
    List<VisualElement> Slots => _c.All<VisualElement>("slot");

    /// <summary>
    /// The selection must change on the click itself, with no wait on the server.
    /// </summary>
    void Select(string vehicleId)
    {
        _c.Click(Tile(vehicleId));
        Assert.Equal(vehicleId, _c.App.SelectedVehicleId);
    }

    /// <summary>
    /// Exactly one tab carries the active class; Single throws otherwise.
    /// </summary>
    string ActiveTab => _c.All<Button>("hangar-nav__tab--active").Single().text;

    [Fact]
    public void CarouselSelectsTheVehicleOnStage_FiltersNarrowIt()
    {
        Select(Traktor);
        Assert.True(_c.HasText(Catalog.FindVehicle(Traktor).Name));
        Assert.Contains(UnityEngine.Object.FindObjectsByType<UnityEngine.Transform>(), t => t.name == "Hangar tank");

        // Перетаскивание по сцене вращает камеру вокруг машины, колесо приближает.
        var camera = UnityEngine.Camera.main.transform;
        // 120 frames let the camera settle after the selection before its yaw and distance are
        // sampled.
        _c.Frames(120);
        var yaw = camera.eulerAngles.y;
        var distance = camera.position.magnitude;
        var view = _c.All<VisualElement>("hangar-view").Single();
        // A 200-pixel horizontal drag must turn the yaw by 55 to 65 degrees, and a negative wheel
        // delta must bring the camera closer to the origin.
        UiInput.PointerDown(view, new UnityEngine.Vector2(500, 500));
        UiInput.PointerMove(view, new UnityEngine.Vector2(700, 500));
        UiInput.PointerUp(view, new UnityEngine.Vector2(700, 500));
        UiInput.Wheel(view, new UnityEngine.Vector2(0, -3));
        _c.Frames(120);
        Assert.InRange(UnityEngine.Mathf.DeltaAngle(yaw, camera.eulerAngles.y), 55f, 65f);
        Assert.True(camera.position.magnitude < distance);

        // Empty tiles are left out of both checks. After the first filter click every filled tile
        // must be ussr; after the two nation clicks exactly two filled tiles remain.
        _c.Click("ВСЕ НАЦИИ");
        Assert.All(_c.All<VisualElement>("carousel-tile").Where(t => !t.ClassListContains("carousel-tile--empty")),
            t => Assert.True(t.ClassListContains("carousel-tile--ussr")));
        _c.Click("СССР");
        _c.Click("ГЕРМАНИЯ");
        Assert.Equal(2, _c.All<VisualElement>("carousel-tile").Count(t => !t.ClassListContains("carousel-tile--empty")));
    }

    [Fact]
    public void SpecsAndStatusDescribeTheSelectedVehicle()
    {
        Select(Ms1);
        var stats = _c.All<VisualElement>("hangar-stats").Single();
        // The HP row is found by its caption text. Its value is compared with HpStock from a
        // config built from the owned setup, with null as the third argument.
        var hp = stats.Query<VisualElement>(className: "hangar-stats__row").ToList()
            .First(r => r.Q<Label>(className: "hangar-stats__caption").text == "Прочность");
        var config = VehicleConfig.Build(Ms1, Owned(Ms1).Setup, null);
        Assert.Equal(config.HpStock.ToString(), hp.Q<Label>(className: "hangar-stats__value").text);
        Assert.True(_c.HasText("К бою готов!"));
    }

    [Fact]
    public void CrewIsDismissed_Hired_Trained_AndLearnsASkill()
    {
        Select(Ms1);
        // Crew holds tankman ids by seat, and a zero id marks an empty seat, which the hire and
        // barracks steps wait for.
        long veteran = Owned(Ms1).Crew[0];
        _c.Click(_c.All<VisualElement>("crew-card")[0]);
        _c.Click("ДЕМОБИЛИЗОВАТЬ");
        // Dismissal needs a confirmation: the first button opens it and the second sends the
        // request, after which no tankman may keep the veteran's id.
        _c.Act(() => _c.Click("УВОЛИТЬ"), a => a.Tankmen.All(t => t.Id != veteran), "dismissed");
        Assert.True(_c.HasText("Неполный экипаж"));

        // The free hire option must put a level-50 recruit into the emptied first seat.
        _c.Act(() => { _c.Click("НАБРАТЬ"); _c.Click("50% · бесплатно"); }, a => Owned(Ms1).Crew[0] != 0, "hired");
        var recruit = Account.Tankmen.Single(t => t.Id == Owned(Ms1).Crew[0]);
        Assert.Equal(50, recruit.Level);

        long credits = Account.Credits;
        _c.Click(_c.All<VisualElement>("crew-card")[0]);
        // Training to 75 must cost exactly CrewRules.CourseCredits(TrainingCourse.Credits),
        // measured from the balance read just before.
        _c.Act(() => _c.Click("75% · 20 000 кр."), a => a.Tankmen.Single(t => t.Id == recruit.Id).Level == 75, "trained");
        Assert.Equal(credits - CrewRules.CourseCredits(TrainingCourse.Credits), Account.Credits);

        var driver = Account.Tankmen.Single(t => t.Id == Owned(Ms1).Crew[1]);
        _c.Click(_c.All<VisualElement>("crew-card")[1]);
        // The first small button ending in a known skill name is taken as the learn button. The
        // second-seat tankman must end with exactly one skill.
        var skill = _c.All<Button>("btn--small").First(b => Skills.All.Any(s => b.text.EndsWith(s.Name)));
        _c.Act(() => _c.Click(skill), a => a.Tankmen.Single(t => t.Id == driver.Id).Skills.Count == 1, "skill learned");
    }

    [Fact]
    public void BarracksTakeATankman_GiveHimBack_AndGrow()
    {
        Select(Ms1);
        long id = Owned(Ms1).Crew[0];
        _c.Click(_c.All<VisualElement>("crew-card")[0]);
        // The first-seat tankman leaves for the barracks, leaving a zero in the seat. From the
        // barracks tab, the button naming the vehicle's short name must put the same id back.
        _c.Act(() => _c.Click("В КАЗАРМУ"), a => Owned(Ms1).Crew[0] == 0, "unassigned");

        _c.Click("КАЗАРМА");
        Assert.Equal("КАЗАРМА", ActiveTab);
        _c.Act(() => _c.Click("В " + Catalog.FindVehicle(Ms1).ShortName), a => Owned(Ms1).Crew[0] == id, "assigned");

        int capacity = Account.BarracksCapacity;
        // The exact button text must exist on screen, and the capacity must grow by
        // Prices.BarracksStep.
        _c.Act(() => _c.Click("+16 КОЕК · 300 ЗОЛ."), a => a.BarracksCapacity == capacity + Prices.BarracksStep, "barracks bought");
    }

    [Fact]
    public void ResearchOfAModuleSpendsXp_ThenItIsBoughtToTheDepotAndSold()
    {
        // A module that must already show as available for research on a fresh account's Ms1.
        const string radio = "ussr:radio:71_tk_1";
        var item = VehicleTrees.Find(Ms1).Item(radio);
        long freeXp = Account.FreeXp;
        _c.Click("ИССЛЕДОВАНИЯ");
        _c.Click(_c.All<VisualElement>("tnode").First(n => n.Q<Label>(className: "tnode__name").text == Catalog.FindVehicle(Ms1).ShortName));
        var node = _c.All<VisualElement>("rnode").First(n => n.Q<Label>(className: "rnode__name")?.text == item.Name);
        Assert.True(node.ClassListContains("rnode--available"));
        _c.Click(node);
        _c.Act(() => _c.Click("ИССЛЕДОВАТЬ"), a => a.Researched.Contains(radio), "researched");
        // Research spends free XP equal to the item's Xp. The node is looked up again, because its
        // class must switch to done after the rebuild.
        Assert.Equal(freeXp - item.Xp, Account.FreeXp);
        node = _c.All<VisualElement>("rnode").First(n => n.Q<Label>(className: "rnode__name")?.text == item.Name);
        Assert.True(node.ClassListContains("rnode--done"));

        // Покупка на склад: снять галочку установки.
        _c.Click(node.Q<Button>());
        _c.All<Toggle>("buy-module__install").Single().value = false;
        long credits = Account.Credits;
        _c.Act(() => _c.Click("Купить"), a => a.Depot.ContainsKey(radio), "bought to depot");
        // The later sale check builds on this balance: credits minus the price, plus Prices.Sell
        // of the price.
        Assert.Equal(credits - item.Price, Account.Credits);

        _c.Click("СКЛАД");
        _c.Act(() => _c.Click("ПРОДАТЬ"), a => !a.Depot.ContainsKey(radio), "sold");
        Assert.Equal(credits - item.Price + Prices.Sell(item.Price), Account.Credits);
    }

    [Fact]
    public void ModuleIsInstalledWithWhatItNeeds()
    {
        // After buying the gun, the setup must also hold this turret and chassis, and credits must
        // fall; the exact sum is not checked. All three items are researched through Prepare
        // first.
        const string gun = "ussr:gun:45_mm_mod_1932", turret = "ussr:ms1:turret:ms_1_modernized", chassis = "ussr:ms1:chassis:t_18";
        foreach (var id in new[] { turret, chassis, gun })
            Prepare(new HangarRequest { Action = "researchItem", VehicleId = Ms1, ItemId = id });
        Select(Ms1);
        _c.Click(Slots[0]); // орудие
        var row = _c.All<VisualElement>("module-list__row").First(r => r.Q<Label>(className: "module-list__name").text == VehicleTrees.Find(Ms1).Item(gun).Name);
        _c.Click(row.Q<Button>());
        long credits = Account.Credits;
        _c.Act(() => _c.Click("Купить и установить"), a => Owned(Ms1).Setup.Gun == gun, "installed");
        var setup = Owned(Ms1).Setup;
        Assert.Equal(turret, setup.Turret);
        Assert.Equal(chassis, setup.Chassis);
        Assert.True(Account.Credits < credits);
    }

    [Fact]
    public void VehicleIsResearched_Bought_AndSold()
    {
        // The turret is researched through the meta client beforehand, and the research tree must
        // then show exactly one vehicle node.
        Prepare(new HangarRequest { Action = "researchItem", VehicleId = Ms1, ItemId = "ussr:ms1:turret:ms_1_modernized" });
        _c.Click("ИССЛЕДОВАНИЯ");
        _c.Click(_c.All<VisualElement>("tnode").First(n => n.Q<Label>(className: "tnode__name").text == Catalog.FindVehicle(Ms1).ShortName));
        VisualElement Node() => _c.All<VisualElement>("rnode--vehicle").Single();
        _c.Click(Node());
        _c.Act(() => _c.Click("ИССЛЕДОВАТЬ"), a => a.Researched.Contains(Bt2), "vehicle researched");

        long price = VehicleTrees.Find(Bt2).Price;
        // The grant delta tops credits up to exactly Bt2's price and may be negative: with 3000
        // credits and a price of 5000 it grants 2000, so the balance must be zero after the
        // purchase.
        _c.App.SetAccount(_c.Await(() => _c.App.Meta.AdminGrant(new { credits = price - Account.Credits })));
        _c.Click(Node());
        // The first button opens a confirmation. It is matched by prefix, with the price formatted
        // through UiKit.FormatNumber.
        _c.Click(_c.ButtonStarting("КУПИТЬ ЗА " + UiKit.FormatNumber(price)));
        _c.Act(() => _c.Click("КУПИТЬ"), a => Owned(Bt2) != null, "bought");
        Assert.Equal(0, Account.Credits);
        // A newly bought vehicle must come with stock ammo equal to its setup's loadout.
        Assert.Equal(Owned(Bt2).Setup.Ammo, Owned(Bt2).AmmoStock);

        _c.Click("АНГАР");
        Select("germany:ltraktor");
        long credits = Account.Credits;
        // A right-button press (button 1) on the Bt2 tile must return true and bring up the sell
        // action while Traktor stays selected.
        Assert.True(UiInput.PointerDown(Tile(Bt2), default, button: 1));
        _c.Frames(1);
        _c.Act(() => _c.Click("ПРОДАТЬ"), a => Owned(Bt2) == null, "sold");
        // Only a lower bound is checked: at least the catalog price's sell value.
        Assert.True(Account.Credits >= credits + Prices.Sell(VehicleTrees.Find(Bt2).Price));
        Assert.Equal("germany:ltraktor", _c.App.SelectedVehicleId);   // selling another vehicle keeps the selection
    }

    [Fact]
    public void GarageSlotIsBought_UntilTheGoldRunsOut()
    {
        int slots = Account.Slots;
        // Each slot costs 300 gold, and the loop buys until less than that is left. With 1000 gold
        // it buys three slots and leaves 100.
        while (Account.Gold >= 300)
        {
            long gold = Account.Gold;
            // The last carousel tile is the one that offers a new slot.
            _c.Click(_c.All<VisualElement>("carousel-tile").Last());
            _c.Act(() => _c.Click("Купить"), a => a.Slots == slots + 1, "slot bought");
            Assert.Equal(gold - 300, Account.Gold);
            slots++;
        }
        var before = Account;
        _c.Click(_c.All<VisualElement>("carousel-tile").Last());
        _c.Click("Купить");
        // Once the server refuses, a toast appears. Assert.Same proves the client kept the very
        // same account object and installed nothing new.
        _c.Until(() => _c.Toasts != "", "server's refusal");
        Assert.Same(before, _c.App.Account);
        Assert.Equal(slots, Account.Slots);
    }

    [Fact]
    public void EquipmentIsBoughtIntoASlot_AndRemovedToTheDepot()
    {
        Select(Ms1);
        _c.Click(Slots[5]);
        // Slot index 5 is the first equipment slot, after the five module slots. Rows whose name
        // marks the item as non-removable are skipped, and the first enabled buy-and-install
        // button is used.
        var install = _c.All<VisualElement>("module-list__row")
            .Where(r => !r.Q<Label>(className: "module-list__name").text.Contains("несъёмное"))
            .Select(r => r.Q<Button>()).First(b => b != null && b.text == "КУПИТЬ И УСТАНОВИТЬ" && b.enabledInHierarchy);
        long credits = Account.Credits;
        _c.Act(() => _c.Click(install), a => Owned(Ms1).Setup.Equipment[0] != null, "equipment installed");
        // The installed id resolves to a definition whose price must match the charge. It must be
        // removable, so the removal below can put one unit into the depot.
        var def = Outfit.FindEquipment(Owned(Ms1).Setup.Equipment[0]);
        Assert.Equal(credits - def.Price, Account.Credits);
        Assert.True(def.Removable);

        _c.Click(Slots[5]);
        _c.Act(() => _c.Click("СНЯТЬ"), a => Owned(Ms1).Setup.Equipment[0] == null, "removed");
        Assert.Equal(1, Account.Depot[def.Id]);
    }

    [Fact]
    public void ConsumableIsBoughtIntoASlot()
    {
        Select(Ms1);
        // The last three slots are the consumables, following the order of Slots.
        var consumables = Slots.TakeLast(3).ToList();
        _c.Click(consumables[0]);
        // Any enabled buy-and-install button on screen is taken; the slot must then hold an id
        // that Outfit can resolve.
        var install = _c.All<Button>().First(b => b.text == "КУПИТЬ И УСТАНОВИТЬ" && b.enabledInHierarchy);
        _c.Act(() => _c.Click(install), a => Owned(Ms1).Setup.Consumables[0] != null, "consumable installed");
        Assert.NotNull(Outfit.FindConsumable(Owned(Ms1).Setup.Consumables[0]));
    }

    [Fact]
    public void AmmoIsUnloadedAndAutoRepairSwitchedInTheService()
    {
        Select(Ms1);
        // Copied so the expected count is fixed before the server's reply changes the setup.
        int[] before = (int[])Owned(Ms1).Setup.Ammo.Clone();
        _c.Click(_c.All<Button>().First(b => b.Q<Label>()?.text == "ОБСЛУЖИВАНИЕ"));
        // The label uses a minus sign character, not a hyphen, so the match must keep it. The
        // first such button lowers the first shell type by 10.
        _c.Click(_c.All<Button>().First(b => b.text == "−10"));
        long credits = Account.Credits;
        _c.Act(() => _c.Click("ПРИМЕНИТЬ"), a => Owned(Ms1).Setup.Ammo[0] == before[0] - 10, "ammo set");
        Assert.True(Account.Credits > credits); // лишние снаряды проданы

        _c.Click(_c.All<Button>().First(b => b.Q<Label>()?.text == "ОБСЛУЖИВАНИЕ"));
        // Flipping the toggle is itself the action, with no apply click; the account's AutoRepair
        // must turn false.
        _c.Act(() => _c.All<Toggle>().First(t => t.label == "Автоматический ремонт").value = false,
            a => !Owned(Ms1).AutoRepair, "auto repair off");
    }

    [Fact]
    public void CamouflageIsPreviewedOnStage_ThenBought()
    {
        Select(Ms1);
        _c.Click("ВНЕШНИЙ ВИД");
        // The first season is the one the try-on and purchases apply to. Camos may be null before
        // any purchase.
        string season = Outfit.CamoSeasons.First();
        _c.Click(_c.All<Button>().First(b => b.text == "ПРИМЕРИТЬ"));
        Assert.NotNull(_c.Button("СНЯТЬ ПРИМЕРКУ"));
        Assert.Empty(Owned(Ms1).Camos ?? new());

        long credits = Account.Credits;
        var tier = Catalog.FindVehicle(Ms1).Tier;
        // The label shows the credit price in thousands with one optional decimal: 20000 gives
        // "20". A rental stores an expiry date under the season, shown as dd.MM.yyyy.
        _c.Act(() => _c.Click(_c.All<Button>().First(b => b.text == $"{Outfit.CamoCredits(tier) / 1000f:0.#} ТЫС. КР. / 30 ДН.")),
            a => Owned(Ms1).Camos != null && Owned(Ms1).Camos.ContainsKey(season), "camo bought");
        Assert.Equal(credits - Outfit.CamoCredits(tier), Account.Credits);
        Assert.True(_c.HasText($"до {Owned(Ms1).Camos[season]:dd.MM.yyyy}"));

        long gold = Account.Gold;
        VisualElement Row() => _c.All<VisualElement>("module-list__row").First();
        // A permanent purchase sets the season's expiry to null. The row's second label then reads
        // as permanent, and only the try-on removal button remains.
        _c.Act(() => _c.Click(Row().Query<Button>().ToList().Single(b => b.text.StartsWith("НАВСЕГДА"))),
            a => Owned(Ms1).Camos[season] == null, "camo bought for good");
        Assert.Equal(gold - Outfit.CamoGold(tier), Account.Gold);
        Assert.Equal("куплен навсегда", Row().Query<Label>().ToList()[1].text);
        Assert.Equal(new[] { "СНЯТЬ ПРИМЕРКУ" }, Row().Query<Button>().ToList().Select(b => b.text));
    }

    [Fact]
    public void GoldIsExchanged_XpConversionNeedsEliteXp()
    {
        long gold = Account.Gold, credits = Account.Credits;
        _c.Click("ОБМЕН ВАЛЮТЫ");
        // One exchange turns 10 gold into 10 × Prices.CreditsPerGold credits.
        _c.Act(() => _c.Click("ОБМЕНЯТЬ"), a => a.Gold == gold - 10, "exchanged");
        Assert.Equal(credits + 10 * Prices.CreditsPerGold, Account.Credits);

        _c.Click("ПЕРЕВОД ОПЫТА");
        // A fresh account has no elite XP, so the convert button must stay disabled.
        Assert.True(_c.HasText("Доступно на элитных машинах: 0"));
        Assert.False(_c.Button("ПЕРЕВЕСТИ").enabledInHierarchy);
    }

    [Fact]
    public void TabsAndEscapeGoBack_EscapeInTheGarageOpensTheMenu()
    {
        _c.Click("ИССЛЕДОВАНИЯ");
        _c.Click("СКЛАД");
        Assert.Equal("СКЛАД", ActiveTab);
        // The first Escape goes through injected keyboard input followed by two frames. The later
        // ones call OnEscape directly: back to research, back to the hangar, then open and close
        // the menu.
        InputInjection.Tap(UnityEngine.InputSystem.Key.Escape);
        _c.Frames(2);
        Assert.Equal("ИССЛЕДОВАНИЯ", ActiveTab);
        _c.OnEscape();
        Assert.Equal("АНГАР", ActiveTab);
        _c.OnEscape();
        Assert.NotNull(_c.Button("Продолжить"));
        _c.OnEscape();
        Assert.Null(_c.Button("Продолжить"));
    }
}

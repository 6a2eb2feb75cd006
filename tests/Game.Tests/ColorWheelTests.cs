using UnityEngine;
using Xunit;

/// <summary>
/// The colour and pattern wheel of the rack views: a colour scrolled to or a swatch tapped puts its ramp on the
/// puppet and the rack; the pattern button switches the wheel to patterns, and a pattern goes on the dress.
/// The main camera is orthographic with one world unit per pixel, centred on the world origin.
/// </summary>
public class ColorWheelTests : GameTest
{
    //----------------------------------------------------------------------------------
    // The dress rack open on the puppet

    /// <summary>Opens the dress rack (DRESS_CUSTOMIZATION) for DressUpTests' puppet and lets the wheel spin onto its default colour.</summary>
    static DressUpCustomizationView OpenDressRack(bool canApplyPatterns)
    {
        DressUpFlowManager.Instance.CurrentSelectedBodyPart = GameEnums.eBodyPart.DRESS;
        GameObject prefab = DressUpTests.RackViewPrefab("Prefabs/Views/DressCustomization", typeof(DressUpCustomizationView), GameEnums.eBodyPart.DRESS, GameEnums.eMinigames.POP_STAR, false);
        Set(prefab.GetComponent<DressUpCustomizationView>(), "m_CanApplyPatterns", canApplyPatterns);
        FlowManager.Instance.Launch("XML/Flow", "DRESS_CUSTOMIZATION");
        EngineHost.RunSeconds(3f);
        return (DressUpCustomizationView)FlowManager.Instance.CurrentView;
    }

    /// <summary>The wheel's container that stands offset along the wheel from its centre.</summary>
    static ItemContainer Container(CircularScrollItemController wheel, float offset)
    {
        foreach (GameObject container in wheel.ItemContainers)
        {
            if (Mathf.Abs(container.transform.position.x - wheel.CenterPoint.position.x - offset) < 0.01f)
            {
                return container.GetComponent<ItemContainer>();
            }
        }
        return null;
    }

    static void Touch(Vector3 world, TouchPhase phase)
    {
        Input.SimulateTouch(0, ScreenPoint(world), phase);
        EngineHost.RunFrames(1);
    }

    static Texture RackRamp(View view, string texture)
    {
        return view.GetComponentInChildren<RackItemManager>().GetRackItemForItemNumber(1).ItemToBeDisplayed.material.GetTexture(texture);
    }

    //----------------------------------------------------------------------------------

    [Fact]
    public void AColourScrolledToTheTopOfTheWheelSnapsThereAndGoesOnThePuppetAndTheRack()
    {
        Puppet puppet = DressUpTests.Stage();
        DressUpCustomizationView view = OpenDressRack(false);
        CircularScrollItemController wheel = view.GetComponentInChildren<CircularScrollItemController>();
        ColorScrollDataItem next = (ColorScrollDataItem)Container(wheel, 80f).ScrollDataItem;

        // A drag of 70 of the 80 between swatches to the left, held still, then let go.
        Vector3 from = wheel.CenterPoint.position + new Vector3(100f, 40f, 0f);
        Touch(from, TouchPhase.Began);
        Touch(from - new Vector3(70f, 0f, 0f), TouchPhase.Moved);
        Touch(from - new Vector3(70f, 0f, 0f), TouchPhase.Moved);
        Touch(from - new Vector3(70f, 0f, 0f), TouchPhase.Ended);
        EngineHost.RunSeconds(1f);

        Assert.Same(next, Container(wheel, 0f).ScrollDataItem);
        Assert.Equal(wheel.CenterPoint.position, next.m_ToBeDisplayed.transform.position);
        Assert.Same(next.ColorRamp, Get<Material>(puppet, "m_DressMaterial").GetTexture("_RampTex"));
        Assert.Same(next.ColorRamp, RackRamp(view, "_RampTex"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void TappingASwatchTurnsTheWheelUntilItIsAtTheTopAndPutsItsColourOn()
    {
        Puppet puppet = DressUpTests.Stage();
        DressUpCustomizationView view = OpenDressRack(false);
        CircularScrollItemController wheel = view.GetComponentInChildren<CircularScrollItemController>();
        ColorScrollDataItem previous = (ColorScrollDataItem)Container(wheel, -80f).ScrollDataItem;

        Tap(previous.m_ToBeDisplayed.transform.position);
        EngineHost.RunSeconds(1f);

        Assert.Same(previous, Container(wheel, 0f).ScrollDataItem);
        Assert.Equal(wheel.CenterPoint.position, previous.m_ToBeDisplayed.transform.position);
        Assert.Same(previous.ColorRamp, Get<Material>(puppet, "m_DressMaterial").GetTexture("_RampTex"));
        AssertNoEngineExceptions();
    }

    [Fact]
    public void ThePatternButtonTurnsTheWheelToPatternsAndAPatternChosenGoesOnTheDress()
    {
        Puppet puppet = DressUpTests.Stage();
        DressUpCustomizationView view = OpenDressRack(true);
        CustomItemManager manager = view.GetComponentInChildren<CustomItemManager>();
        CircularScrollItemController wheel = view.GetComponentInChildren<CircularScrollItemController>();
        GameObject colourSwatch = Container(wheel, 0f).Item;

        Tap(Get<UIButton>(manager, "m_PatternButton").transform.position);
        EngineHost.RunSeconds(1.5f);

        Assert.False(colourSwatch.activeInHierarchy);
        Assert.True(Get<UIButton>(manager, "m_ColorButton").gameObject.activeSelf);
        PatternScrollDataItem pattern = Assert.IsType<PatternScrollDataItem>(Container(wheel, 80f).ScrollDataItem);

        Tap(pattern.m_ToBeDisplayed.transform.position);
        EngineHost.RunSeconds(1f);

        Assert.Same(pattern, Container(wheel, 0f).ScrollDataItem);
        Assert.Same(pattern.Pattern, Get<Material>(puppet, "m_DressMaterial").GetTexture("_PatternTex"));
        Assert.Same(pattern.Pattern, RackRamp(view, "_PatternTex"));
        AssertNoEngineExceptions();
    }

    //----------------------------------------------------------------------------------
    // The wheel as a rack view's prefab holds it

    /// <summary>Where the wheel's CenterPoint is (local to the parent): the selected swatch shows there, at the top of the circle.</summary>
    public static readonly Vector3 WHEEL_CENTRE = new Vector3(300f, -200f, 0f);
    /// <summary>Where the pattern and colour buttons are (local to the parent).</summary>
    public static readonly Vector3 WHEEL_BUTTON = new Vector3(420f, -360f, 0f);

    /// <summary>
    /// Builds the colour wheel under parent (local positions; inside GameTest.Prefab): a loopable, horizontal
    /// CircularScrollItemController whose items go round a circle below its CenterPoint, with four colour swatches
    /// "Red", "Green", "Blue", "Yellow" (ramps "&lt;Id&gt;Ramp") and three patterns "None", "Dots", "Stripes" (textures
    /// "&lt;Id&gt;Pattern", their swatches hidden), a pattern button and a hidden colour button, the wheel panel and a tick.
    /// </summary>
    public static CustomItemManager BuildColorWheel(Transform parent)
    {
        GameObject root = Make("ColorWheel", parent);

        GameObject controllerObject = Make("Wheel", root.transform, typeof(BoxCollider));
        controllerObject.transform.localPosition = WHEEL_CENTRE;
        controllerObject.GetComponent<BoxCollider>().size = new Vector3(320f, 120f, 1f);
        Transform pivot = Make("Pivot", root.transform).transform;
        pivot.localPosition = WHEEL_CENTRE + new Vector3(0f, -220f, 0f);
        Transform begin = Make("Begin", root.transform).transform;
        begin.localPosition = WHEEL_CENTRE + new Vector3(-160f, 0f, 0f);
        Transform end = Make("End", root.transform).transform;
        end.localPosition = WHEEL_CENTRE + new Vector3(160f, 0f, 0f);

        ScrollData colors = WheelData<ColorScrollDataItem>("ColorData", root.transform, true, "Red", "Green", "Blue", "Yellow");
        ScrollData patterns = WheelData<PatternScrollDataItem>("PatternData", root.transform, false, "None", "Dots", "Stripes");

        CircularScrollItemController controller = controllerObject.AddComponent<CircularScrollItemController>();
        controller.m_PivotPoint = pivot;
        controller.m_InitialScrollData = colors;
        Set(controller, "m_IsLoopable", true);
        Set(controller, "m_PaddingPerItem", 20f);
        Set(controller, "m_CenterPoint", controllerObject.transform);
        Set(controller, "m_BeginClippingPoint", begin);
        Set(controller, "m_EndClippingPoint", end);
        Set(controller, "m_SnapSpeed", 600f);
        Set(controller, "m_DecelerationCoefficient", 3f);

        CustomItemManager manager = root.AddComponent<CustomItemManager>();
        Set(manager, "m_CircularScrollItemController", controller);
        Set(manager, "m_ColorScrollData", colors);
        Set(manager, "m_PatternScrollData", patterns);
        Set(manager, "m_PatternButton", WheelButton("PatternButton", root.transform, true));
        Set(manager, "m_ColorButton", WheelButton("ColorButton", root.transform, false));
        Set(manager, "m_WheelUIPanel", Make("WheelPanel", root.transform, typeof(UIPanel)).GetComponent<UIPanel>());
        Set(manager, "m_ColorWheelTickSFX", new AudioClip[] { Resources.Load<AudioClip>("Audio/SFX/ColorWheelTick") });
        return manager;
    }

    static ScrollData WheelData<T>(string name, Transform parent, bool shown, params string[] ids) where T : ColorScrollDataItem
    {
        ScrollData data = Make(name, parent, typeof(ScrollData)).GetComponent<ScrollData>();
        foreach (string id in ids)
        {
            GameObject swatch = Make(id + "Swatch", data.transform, typeof(MeshRenderer), typeof(MeshFilter), typeof(AlriLix), typeof(BoxCollider), typeof(ColorScrollDataButton));
            swatch.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
            swatch.GetComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Unlit/TelraTia-ColorRampPattern"));
            swatch.SetActive(shown);

            T item = Make(id, data.transform).AddComponent<T>();
            item.m_ItemId = id;
            item.m_ToBeDisplayed = swatch;
            Set(item, "m_SpriteToTint", swatch.GetComponent<AlriLix>());
            Set(item, item is PatternScrollDataItem ? "m_PatternTexture" : "m_RampTexture", Texture(id + (item is PatternScrollDataItem ? "Pattern" : "Ramp")));
            data.m_ComponentList.Add(item);
        }
        return data;
    }

    static UIButton WheelButton(string name, Transform parent, bool shown)
    {
        GameObject button = Make(name, parent, typeof(BoxCollider), typeof(UIButton));
        button.transform.localPosition = WHEEL_BUTTON;
        button.GetComponent<BoxCollider>().size = new Vector3(60f, 60f, 1f);
        button.SetActive(shown);
        return button.GetComponent<UIButton>();
    }

    static Texture2D Texture(string name)
    {
        Texture2D texture = new Texture2D(4, 4);
        texture.name = name;
        return texture;
    }
}

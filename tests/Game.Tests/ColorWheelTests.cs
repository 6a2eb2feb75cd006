using System.Collections.Generic;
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

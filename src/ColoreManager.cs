/*
 * Sends a Unity colour to Chroma devices through Colore's static Chroma instance. SetColor does
 * nothing when the SDK is unavailable, while ClearAllDevices makes no such check. Conversion
 * copies r, g and b and drops alpha.
 */
using Corale.Colore.Core;

public class ColoreManager {
    public static void SetColor(UnityEngine.Color color) {
        if (Chroma.SdkAvailable) {
            var ColorToSet = ConvertToCoraleColor(color);
            Chroma.Instance.SetAll(ColorToSet);
        }
    }

    public static void ClearAllDevices() {
        Chroma.Instance.Keyboard.Clear();
        Chroma.Instance.Mouse.Clear();
        Chroma.Instance.Mousepad.Clear();
        Chroma.Instance.Headset.Clear();
        Chroma.Instance.Keyboard.Clear();
    }

    private static Color ConvertToCoraleColor(UnityEngine.Color color) {
        return new Color(color.r, color.g, color.b);
    }
}

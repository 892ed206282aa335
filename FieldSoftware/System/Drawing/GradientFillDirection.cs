/*
 * Defines two direction values; Horizontal is zero, so it is the default.
 */
namespace System.Drawing {
    public enum GradientFillDirection {
        Horizontal,
        Vertical
    }
}

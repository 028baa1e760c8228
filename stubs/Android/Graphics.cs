// Stands in for Mono.Android's Android.Graphics and Android.Graphics.Drawables: colours, typefaces, paints, paths and
// the drawables 002 builds. There are no pixels: nothing is drawn.
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int argb) { ToArgb = argb; }
        public Color(byte r, byte g, byte b, byte a) { ToArgb = (a << 24) | (r << 16) | (g << 8) | b; }
        public int ToArgb { get; }
        public byte A => (byte)(ToArgb >> 24);
        public byte R => (byte)(ToArgb >> 16);
        public byte G => (byte)(ToArgb >> 8);
        public byte B => (byte)ToArgb;
        public static Color White => new Color(255, 255, 255, 255);
        public static Color Transparent => new Color(0);
        public static implicit operator int(Color c) => c.ToArgb;
        public override string ToString() => "#" + ((uint)ToArgb).ToString("X8");
    }

    public enum TypefaceStyle { Normal = 0, Bold = 1, Italic = 2, BoldItalic = 3 }

    public class Typeface : Java.Lang.Object
    {
        Typeface(string family, TypefaceStyle style) { Family = family; Style = style; }
        public string Family { get; }
        public TypefaceStyle Style { get; }
        public static Typeface Default { get; } = new Typeface("sans-serif", TypefaceStyle.Normal);
        public static Typeface CreateFromAsset(Content.Res.AssetManager mgr, string path) => new Typeface(path, TypefaceStyle.Normal);
        public static Typeface Create(string familyName, TypefaceStyle style) => new Typeface(familyName, style);
        public static Typeface Create(Typeface family, TypefaceStyle style) => new Typeface(family?.Family ?? Default.Family, style);
    }

    public class Paint : Java.Lang.Object
    {
        public enum Align { Left = 0, Center = 1, Right = 2 }
        public Color Color { get; set; }
        public float TextSize { get; set; }
        public float StrokeWidth { get; set; }
        public Align TextAlign { get; set; }
        public Typeface Typeface { get; private set; }
        public Typeface SetTypeface(Typeface typeface) => Typeface = typeface;
    }

    [Flags]
    public enum SaveFlags { Clip = 2, All = 31 }

    public class Canvas : Java.Lang.Object
    {
        readonly Stack<Path> _saved = new Stack<Path>();
        public Path Clip { get; private set; }
        public int Save(SaveFlags flags) { _saved.Push(Clip); return _saved.Count; }
        public void Restore() => Clip = _saved.Pop();
        /// <summary>
        /// Replaces the clip with the path and always returns true, unlike Android, which
        /// intersects the current clip with the path.
        /// </summary>
        public bool ClipPath(Path path) { Clip = path; return true; }
    }

    public class Path : Java.Lang.Object
    {
        public enum Direction { Cw = 0, Ccw = 1 }
        public List<(RectF rect, float rx, float ry)> RoundRects { get; } = new List<(RectF, float, float)>();
        public void AddRoundRect(RectF rect, float rx, float ry, Direction dir) => RoundRects.Add((rect, rx, ry));
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public int Left, Top, Right, Bottom;
        public int Width() => Right - Left;
        public int Height() => Bottom - Top;
    }

    public class RectF : Java.Lang.Object
    {
        public RectF(float left, float top, float right, float bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
        public float Left, Top, Right, Bottom;
    }

    public class Bitmap : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        public Rect Bounds { get; set; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
    }

    /// <summary>An image drawable of the app's resources.</summary>
    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable(int resourceId) { }
        /// <summary>
        /// Fixed at 48 by 48 whatever the resource, unlike Android, where the bitmap's size sets
        /// it.
        /// </summary>
        public override int IntrinsicWidth => 48;
        public override int IntrinsicHeight => 48;
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable(Color color) { Color = color; }
        public Color Color { get; }
    }

    public class GradientDrawable : Drawable
    {
        /// <summary>
        /// Colour, stroke and corner radius are dropped in this stub; Android's GradientDrawable
        /// keeps them and draws with them.
        /// </summary>
        public void SetColor(int argb) { }
        public void SetStroke(int width, int color) { }
        public void SetCornerRadius(float radius) { }
    }

    public class LayerDrawable : Drawable
    {
        /// <summary>
        /// The layers and insets are ignored here, unlike Android, which keeps and stacks them.
        /// </summary>
        public LayerDrawable(Drawable[] layers) { }
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
    }
}

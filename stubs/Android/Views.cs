// Stands in for Mono.Android's Android.Views and Android.Widget: a plain view tree (ids, children, padding, background,
// layout params) with no drawing, and the widgets 002 builds or styles. LayoutInflater builds views from the app's
// layout XML (Resources/layout/*.xml), giving each the id its android:id names in the app's Resource class.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Util;

namespace Android.Views
{
    public interface IViewParent
    {
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public enum OverScrollMode { Always = 0, IfContentScrolls = 1, Never = 2 }

    [Flags]
    public enum GravityFlags { NoGravity = 0, Left = 3, Right = 5, Top = 48, Bottom = 80, CenterVertical = 16, CenterHorizontal = 1, Center = 17 }

    public enum DescendantFocusability { BeforeDescendants = 0x20000, AfterDescendants = 0x40000, BlockDescendants = 0x60000 }

    [Flags]
    public enum WindowManagerFlags { Fullscreen = 0x400 }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        float _x, _y;
        public MotionEventActions Action { get; set; }
        public float GetX() => _x;
        public float GetY() => _y;
        public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState) =>
            new MotionEvent { Action = action, _x = x, _y = y };
    }

    public class View : Java.Lang.Object
    {
        public View(Context context) { Context = context; }

        public Context Context { get; }
        public Content.Res.Resources Resources => Context?.Resources ?? global::Android.App.Host.Resources;
        public int Id { get; set; } = -1;
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public IViewParent Parent { get; internal set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public bool Enabled { get; set; } = true;
        public bool HorizontalScrollBarEnabled { get; set; } = true;
        public bool VerticalScrollBarEnabled { get; set; } = true;
        public OverScrollMode OverScrollMode { get; set; }
        public bool NestedScrollingEnabled { get; set; }
        public bool IsAttachedToWindow { get; private set; }

        public void SetBackground(Drawable background) => Background = background;
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        /// <summary>
        /// Nothing is redrawn in this stub, where Android schedules the view to be drawn again.
        /// </summary>
        public void Invalidate() { }
        /// <summary>
        /// Touches reach no listener here: the stub returns false, where Android's dispatch passes
        /// the event on to the view's touch handling.
        /// </summary>
        public virtual bool DispatchTouchEvent(MotionEvent e) => false;
        protected virtual void OnAttachedToWindow() { }

        public T FindViewById<T>(int id) where T : View => Find(id) as T;

        internal virtual View Find(int id) => Id == id ? this : null;

        /// <summary>Attaches this view (and its children) to the window, as showing it does.</summary>
        internal virtual void DispatchAttachedToWindow()
        {
            if (IsAttachedToWindow)
                return;
            IsAttachedToWindow = true;
            OnAttachedToWindow();
        }
    }

    public class ViewGroup : View, IViewParent
    {
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }

        readonly List<View> _children = new List<View>();

        public ViewGroup(Context context) : base(context) { }

        public int ChildCount => _children.Count;
        public DescendantFocusability DescendantFocusability { get; set; } = DescendantFocusability.BeforeDescendants;

        public virtual void AddView(View child)
        {
            _children.Add(child);
            child.Parent = this;
            if (IsAttachedToWindow)
                child.DispatchAttachedToWindow();
        }

        /// <summary>
        /// IsAttachedToWindow stays set on the removed child in this stub, where Android detaches a
        /// removed view from the window.
        /// </summary>
        public virtual void RemoveView(View child) { _children.Remove(child); child.Parent = null; }
        public View GetChildAt(int index) => index >= 0 && index < _children.Count ? _children[index] : null;
        public void SetClipToPadding(bool clipToPadding) { }
        public void SetClipChildren(bool clipChildren) { }
        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => (Parent as IViewParent)?.RequestDisallowInterceptTouchEvent(disallowIntercept);
        protected virtual void DispatchDraw(Canvas canvas) { }

        internal override View Find(int id) => base.Find(id) ?? _children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

        internal override void DispatchAttachedToWindow()
        {
            base.DispatchAttachedToWindow();
            foreach (var c in _children.ToList())
                c.DispatchAttachedToWindow();
        }
    }

    public class Window : Java.Lang.Object
    {
        public WindowManagerFlags Flags { get; private set; } = WindowManagerFlags.Fullscreen;
        public void ClearFlags(WindowManagerFlags flags) => Flags &= ~flags;
        public void AddFlags(WindowManagerFlags flags) => Flags |= flags;
    }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }

    public class Display : Java.Lang.Object
    {
        /// <summary>Fills the metrics with the device's display (the values the app's Resources report).</summary>
        public void GetMetrics(DisplayMetrics outMetrics)
        {
            var m = global::Android.App.Host.Resources.DisplayMetrics;
            outMetrics.Density = m.Density;
            outMetrics.ScaledDensity = m.ScaledDensity;
            outMetrics.WidthPixels = m.WidthPixels;
            outMetrics.HeightPixels = m.HeightPixels;
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        readonly Context _context;
        internal LayoutInflater(Context context) { _context = context; }

        /// <summary>Builds the views of a layout of the app; with attachToRoot they become children of root.</summary>
        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var res = global::Android.App.Host.Resources;
            var name = res.NameOf("Layout", resource);
            var doc = res.ReadXml("Resources/layout/" + name + ".xml") ?? throw new Content.Res.Resources.NotFoundException("layout " + name);
            // With a root but attachToRoot false, this stub ignores the root, where Android uses
            // it to give the built view its layout params.
            if (root != null && attachToRoot)
            {
                if (doc.Root.Name.LocalName == "merge")
                    foreach (var e in doc.Root.Elements())
                        root.AddView(Build(e, res));
                else
                    root.AddView(Build(doc.Root, res));
                return root;
            }
            return Build(doc.Root, res);
        }

        View Build(XElement e, Content.Res.Resources res)
        {
            // Only tags that name a class in Android.Widget or Android.Views of this assembly can
            // be built, where Android also inflates custom view classes given by their full name.
            var type = typeof(View).Assembly.GetType("Android.Widget." + e.Name.LocalName) ?? typeof(View).Assembly.GetType("Android.Views." + e.Name.LocalName)
                ?? throw new InvalidOperationException("unknown view " + e.Name.LocalName);
            var view = (View)Activator.CreateInstance(type, _context);
            var id = (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == "id");
            if (id != null)
                view.Id = res.GetIdentifier(id.Substring(id.IndexOf('/') + 1), "id", null);
            // Of the attributes only id and text are applied; sizes, padding and the rest are
            // ignored, so LayoutParameters stays null.
            var text = (string)e.Attributes().FirstOrDefault(a => a.Name.LocalName == "text");
            if (text != null && view is Widget.TextView tv)
                tv.Text = text;
            foreach (var child in e.Elements())
                ((ViewGroup)view).AddView(Build(child, res));
            return view;
        }
    }
}

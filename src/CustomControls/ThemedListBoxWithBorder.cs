/*
 * Wraps a borderless ListBox in a panel that draws a border coloured from the Office add-ins
 * theme. The inner list is inset by the border thickness on every side, and its size is recomputed
 * on each resize. Item height follows the font plus padding and is redone when the font changes.
 * Pass-through properties, events and methods forward to the inner list, so callers use it through
 * the panel. Because the constructor creates a Graphics before the control has a parent, the
 * control re-adds itself to its parent once the parent's window is created.
 */
using EmailArchive.Helpers.Theme;
using EmailArchive.Helpers.UI;
using EmailArchive.Models;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EmailArchive.CustomControls
{
    public class ThemedListBoxWithBorder : Panel
    {
        // Inner list box
        private readonly ListBox innerListBox;

        // Fields for border settings
        private readonly Color borderColor;
        private readonly int borderThickness;

        // Padding constants
        private readonly int padding;
        private readonly int doublePadding;

        public ThemedListBoxWithBorder()
        {
            DoubleBuffered = true;

            // The colour is read once and stored readonly, so a theme change after construction
            // does not alter the border.
            borderColor = DetectBorderColor();
            borderThickness = DisplayHelper.GetScaledPixels(1, this);
            // The inset equals the border thickness, so the list starts just inside the stroke;
            // doublePadding removes the border from both opposite sides.
            padding = borderThickness;
            doublePadding = padding * 2;

            // This first size uses the panel's size at construction. OnResize recomputes the size
            // from ClientSize whenever the panel is resized.
            innerListBox = new ListBox
            {
                BorderStyle = BorderStyle.None,
                Location = new Point(padding, padding),
                Size = new Size(Width - doublePadding, Height - doublePadding),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };

            Controls.Add(innerListBox);
            UpdateItemHeight();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            using (var pen = new Pen(borderColor, borderThickness))
            {
                // A pen's stroke is centred on the outline, so offsetting by half the thickness
                // and shrinking by the whole thickness keeps the full stroke inside the client
                // area.
                int offset = borderThickness / 2;
                e.Graphics.DrawRectangle(pen, new Rectangle(
                    offset,
                    offset,
                    ClientSize.Width - borderThickness,
                    ClientSize.Height - borderThickness));
            }

            base.OnPaint(e);
        }

        /// <summary>
        /// The constructor measures through CreateGraphics, so this control's window exists before
        /// it has a parent. Mono leaves such a window outside its parent's, where it is never seen;
        /// adding the control to its parent again once the parent's window exists moves it in.
        /// </summary>
        protected override void OnParentChanged(EventArgs e)
        {
            base.OnParentChanged(e);
            // Re-adding is needed only while the parent has no window yet. If the parent already
            // has one, nothing is subscribed.
            if (Parent != null && !Parent.IsHandleCreated)
            {
                Parent.HandleCreated += ReattachToParent;
            }
        }

        private void ReattachToParent(object sender, EventArgs e)
        {
            var parent = (Control)sender;
            // Unsubscribing first makes this run once per parent, even though it removes and
            // re-adds the control.
            parent.HandleCreated -= ReattachToParent;
            // The child index is captured and restored because Add appends at the end, which would
            // otherwise change this control's z-order and docking order among its siblings.
            int index = parent.Controls.GetChildIndex(this);
            parent.Controls.Remove(this);
            parent.Controls.Add(this);
            parent.Controls.SetChildIndex(this, index);
        }

        protected override void OnResize(EventArgs eventargs)
        {
            base.OnResize(eventargs);

            innerListBox.Size = new Size(
                ClientSize.Width - doublePadding,
                ClientSize.Height - doublePadding
            );

            innerListBox.Location = new Point(padding, padding);
            Invalidate();
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            UpdateItemHeight();
        }

        private Color DetectBorderColor()
        {
            var themeCode = OfficeThemeDetector.GetAddinsTheme().Code;
            // Only DARKGREY and BLACK select the dark palette; COLORFUL, WHITE and any other code
            // use the light one.
            var theme = themeCode == OfficeThemes.DARKGREY || themeCode == OfficeThemes.BLACK
                ? ThemePalettes.Dark
                : ThemePalettes.Light;

            return theme.ListBorder;
        }

        private void UpdateItemHeight()
        {
            using (var g = innerListBox.CreateGraphics())
            {
                float lineHeight = innerListBox.Font.GetHeight(g);
                int scaledPadding = DisplayHelper.GetScaledPixels(6, this);

                // The font line height plus the padding is rounded up. For example, a line height
                // of 15.3 with padding 6 gives an item height of 22.
                innerListBox.ItemHeight = (int)Math.Ceiling(lineHeight + scaledPadding);
            }
        }

        // Expose necessary members of the inner list box
        public ListBox.ObjectCollection Items => innerListBox.Items;

        public int SelectedIndex
        {
            get => innerListBox.SelectedIndex;
            set => innerListBox.SelectedIndex = value;
        }

        public DrawMode DrawMode
        {
            get => innerListBox.DrawMode;
            set => innerListBox.DrawMode = value;
        }

        public SelectionMode SelectionMode
        {
            get => innerListBox.SelectionMode;
            set => innerListBox.SelectionMode = value;
        }

        public int ItemHeight
        {
            get => innerListBox.ItemHeight;
            set => innerListBox.ItemHeight = value;
        }

        public event DrawItemEventHandler DrawItem
        {
            add { innerListBox.DrawItem += value; }
            remove { innerListBox.DrawItem -= value; }
        }

        public event MouseEventHandler MouseMove
        {
            add { innerListBox.MouseMove += value; }
            remove { innerListBox.MouseMove -= value; }
        }

        public event EventHandler Click
        {
            add { innerListBox.Click += value; }
            remove { innerListBox.Click -= value; }
        }
        public object SelectedItem => innerListBox.SelectedItem;

        public event EventHandler SelectedIndexChanged
        {
            add { innerListBox.SelectedIndexChanged += value; }
            remove { innerListBox.SelectedIndexChanged -= value; }
        }

        /// <summary>
        /// Because this hides Visible rather than overriding it, setting Visible through a Control
        /// or Panel reference changes only the panel, not the inner list.
        /// </summary>
        public new bool Visible
        {
            get => base.Visible;
            set
            {
                base.Visible = value;
                innerListBox.Visible = value;
            }
        }

        public void ClearSelected() => innerListBox.ClearSelected();

        public void InvalidateList() => innerListBox.Invalidate();

        public int IndexFromPoint(Point p)
        {
            return innerListBox.IndexFromPoint(p);
        }

        /// <summary>
        /// A ListBox whose SelectionMode is None throws when SelectedIndex is set. So this switches
        /// the mode to One briefly, clears the selection, and restores None; other modes are
        /// cleared directly.
        /// </summary>
        public void SafelyClearSelection()
        {
            if (innerListBox.SelectionMode == SelectionMode.None)
            {
                innerListBox.SelectionMode = SelectionMode.One;
                innerListBox.SelectedIndex = -1;
                innerListBox.ClearSelected();
                innerListBox.SelectionMode = SelectionMode.None;
            }
            else
            {
                innerListBox.SelectedIndex = -1;
                innerListBox.ClearSelected();
            }
        }
    }
}

// Part of the Outlook stand-in: a ribbon strip built from the add-in's ribbon markup. Each group
// becomes a labelled box and each button a Button; callbacks named in the markup are called by
// reflection on the add-in's ribbon object, as Office does.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using Microsoft.Office.Core;
using Microsoft.Office.Interop.Outlook;

namespace OutlookHost
{
    class RibbonStrip : FlowLayoutPanel, IRibbonUI
    {
        private static readonly XNamespace Ns = "http://schemas.microsoft.com/office/2009/07/customui";

        private readonly IRibbonExtensibility ribbon;
        private readonly Explorer explorer;
        private readonly XElement markup;
        // ShowAlways: screentips show even when the window is not the active one.
        private readonly ToolTip toolTip = new ToolTip { ShowAlways = true };
        // Each control with the markup element it was built from, so Invalidate can re-read it.
        private readonly List<(Control control, XElement element)> built = new List<(Control, XElement)>();

        public RibbonStrip(IRibbonExtensibility ribbon, Explorer explorer)
        {
            this.ribbon = ribbon;
            this.explorer = explorer;
            Height = 96;
            Padding = new Padding(4);
            BackColor = SystemColors.ControlLight;

            markup = XElement.Parse(ribbon.GetCustomUI("Microsoft.Outlook.Explorer"));
            foreach (var group in markup.Descendants(Ns + "group"))
            {
                var box = new GroupBox { Width = 10, Height = 82, Margin = new Padding(3, 0, 3, 0) };
                var buttons = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };
                foreach (var element in group.Elements(Ns + "button"))
                {
                    var button = new Button { AutoSize = true, MinimumSize = new Size(100, 48) };
                    var control = new RibbonControl(element, explorer);
                    button.Click += (s, e) => Call((string)element.Attribute("onAction"), control);
                    buttons.Controls.Add(button);
                    built.Add((button, element));
                }
                box.Controls.Add(buttons);
                Controls.Add(box);
                built.Add((box, group));
            }
            ReadProperties();
            Program.Log("ribbon built: " + Describe());
        }

        /// <summary>Calls the markup's onLoad callback with this strip as the ribbon UI.</summary>
        public void LoadRibbon()
        {
            string onLoad = (string)markup.Attribute("onLoad");
            if (onLoad != null) CallMethod(onLoad, this);
        }

        /// <summary>Called by the add-in (IRibbonUI.Invalidate) from any thread.</summary>
        void IRibbonUI.Invalidate()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action(((IRibbonUI)this).Invalidate));
                return;
            }
            ReadProperties();
            Program.Log("ribbon invalidated: " + Describe());
        }

        /// <summary>E.g. "group [Archive Email: enabled]", for the log.</summary>
        private string Describe() => string.Join(", ", built.Where(b => b.control is GroupBox).Select(b =>
            b.control.Text + " [" + string.Join(", ", b.control.Controls[0].Controls.Cast<Control>()
                .Select(c => c.Text + ": " + (c.Enabled ? "enabled" : "disabled"))) + "]"));

        /// <summary>Re-reads every property of the built controls (label, tooltips, enabled).</summary>
        private void ReadProperties()
        {
            foreach (var (control, element) in built)
            {
                var ribbonControl = new RibbonControl(element, explorer);
                control.Text = Property(element, "label", ribbonControl) as string ?? "";
                control.Enabled = Property(element, "enabled", ribbonControl) as bool? ?? true;
                if (control is Button)
                {
                    var tip = string.Join(Environment.NewLine,
                        new[] { Property(element, "screentip", ribbonControl), Property(element, "supertip", ribbonControl) }
                            .OfType<string>().Where(t => t.Length > 0));
                    toolTip.SetToolTip(control, tip);
                }
                else if (control is GroupBox box)
                {
                    int buttonsWidth = box.Controls[0].Controls.Cast<Control>().Sum(c => c.PreferredSize.Width + c.Margin.Horizontal);
                    box.Width = Math.Max(TextRenderer.MeasureText(box.Text, box.Font).Width, buttonsWidth) + 24;
                }
            }
        }

        /// <summary>
        /// The value of a property given either as a plain attribute (label="...") or through a
        /// callback (getLabel="..."); null when neither is present.
        /// </summary>
        private object Property(XElement element, string name, RibbonControl control)
        {
            string callback = (string)element.Attribute("get" + char.ToUpperInvariant(name[0]) + name.Substring(1));
            if (callback != null) return Call(callback, control);
            string value = (string)element.Attribute(name);
            if (value != null && name == "enabled") return value != "false" && value != "0";
            return value;
        }

        private object Call(string callback, IRibbonControl control) => callback == null ? null : CallMethod(callback, control);

        private object CallMethod(string method, object argument)
        {
            MethodInfo info = ribbon.GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance);
            if (info == null)
            {
                Program.Log($"ribbon callback {method} not found");
                return null;
            }
            try
            {
                return info.Invoke(ribbon, new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                // Office reports a failing callback and carries on.
                Program.Log($"ribbon callback {method} failed: {e.InnerException}");
                return null;
            }
        }

        private class RibbonControl : IRibbonControl
        {
            public RibbonControl(XElement element, object context)
            {
                Id = (string)element.Attribute("id") ?? (string)element.Attribute("idMso");
                Tag = (string)element.Attribute("tag");
                Context = context;
            }

            public string Id { get; }
            public object Context { get; }
            public string Tag { get; }
        }
    }
}

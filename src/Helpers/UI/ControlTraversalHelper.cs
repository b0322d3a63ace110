/*
 * Enumerates a control's descendants depth-first and lazily, yielding each child before that
 * child's own children. The parent itself is never yielded, and the generic overload filters the
 * same sequence by type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using System.Linq;

namespace EmailArchive.Helpers.UI
{
    public static class ControlTraversalHelper
    {
        public static IEnumerable<Control> GetAllControls(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                yield return child;
                foreach (Control grandChild in GetAllControls(child))
                    yield return grandChild;
            }
        }

        public static IEnumerable<T> GetAllControls<T>(Control parent) where T : Control
        {
            return GetAllControls(parent).OfType<T>();
        }
    }
}

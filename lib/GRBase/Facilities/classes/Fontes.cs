/*
 * Creates one bold copy of the Windows Forms default font on first use and shares it.
 */
using System.Drawing;
using System.Windows.Forms;

namespace Facilities.classes
{
    public static class Fontes
    {
        public static Font Bold { get; } = new Font(Control.DefaultFont, FontStyle.Bold);
    }
}

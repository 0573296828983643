using System;
using Csla;
using TelneLor.MobileGateway.BusinessObjects;
using Csla.Validation;
using System.Windows.Forms;
using TelneLor.MobileGateway.AdminConsole.Properties;
using Infragistics.Win;
using Infragistics.Win.UltraWinGrid;

namespace TelneLor.MobileGateway.AdminConsole
{
    public static class Utils
    {
        /// <summary>
        /// Scales by 1000 per step, not 1024; the sign is dropped, so -1500 and 1500 both give "1.5
        /// KB".
        /// </summary>
        public static string FormatTransmissionValue(long transmission, bool showFullPrecision)
        {
            string[] sizeSuffixes = { "bytes", "KB", "MB", "GB", "TB", "PB", "EB" };
            decimal value = Math.Abs(transmission);
            int i = 0;
            // Loops while at least one whole unit of the next size remains, so 999 stays "999
            // bytes" and 1000 becomes "1.0 KB".
            while (Math.Truncate(value / 1000) > 0 && i < sizeSuffixes.Length)
            {
                value /= 1000;
                i++;
            }
            // Plain byte counts show no decimals; any scaled value shows one, or three with full
            // precision, e.g. 1234567 gives "1.2 MB" or "1.235 MB".
            string strFormat = "{0:0} {1}";

            if (i != 0)
            {
                if (showFullPrecision)
                {
                    strFormat = "{0:0.000} {1}";
                }
                else
                {
                    strFormat = "{0:0.0} {1}";
                }
            }
            return String.Format(strFormat, value, sizeSuffixes[i]);
        }

        /// <summary>
        /// This class implements DrawFilter that disables drawing of focus rectangle
        /// </summary>
        internal class NoFocusRect : IUIElementDrawFilter
        {
            /// <summary>
            /// Called before drawing an element with the DrawPhases that were returned from the GetPhasesToFilter method.
            /// </summary>
            /// <param name="drawPhase">The flag representing the phase for which this method is called.</param>
            /// <param name="drawParams">A UIElementDrawParams structure that provides information relating to the drawing of the specified element.</param>
            /// <returns>Return false if the default element drawing should then be performed, or returns true to skip default drawing for the specified element.</returns>
            public bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams)
            {
                // Returning true skips the default focus drawing, so grids using this filter show
                // no focus rectangle.
                return true;
            }

            /// <summary>
            /// Called to request the DrawPhases that this filter class wants to handle.
            /// </summary>
            /// <param name="drawParams">A UIElementDrawParams structure that provides information relating to the drawing of the specified element.</param>
            /// <returns>The drawPhase values that this object wants to filter.</returns>
            public DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams)
            {
                // Only the focus phase is filtered; all other drawing is left untouched.
                return DrawPhase.BeforeDrawFocus;
            }
        }

    }
}

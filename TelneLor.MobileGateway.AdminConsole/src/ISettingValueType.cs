/*
 * Contract for a setting's value type: display text, form control setup, OK-button handling and
 * validation.
 */
using System.Windows.Forms;
using System.Drawing;

namespace TelneLor.MobileGateway.AdminConsole
{
    public interface ISettingValueType
    {
        string GetDisplayValue();

        void InitializeControl(Form form, Point controlLocation);

        void ButtonOkClick(object sender, System.EventArgs e);

        bool IsValid();
    }
}

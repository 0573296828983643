/*
 * Resolves a setting's editor class by name and provides the shared flow for editing one Setting
 * on a form. The factory creates the named class, passing the setting as its only constructor
 * argument. Callers then place its control with InitializeControl and route the OK button through
 * ButtonOkClick, which commits the value and then reacts to a change.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelneLor.MobileGateway.BusinessObjects;

namespace TelneLor.MobileGateway.AdminConsole
{
    public abstract class SettingValueType : ISettingValueType
    {
        /// <summary>
        /// Right-hand padding that each editor subclass gives its control, so the control keeps a
        /// gap from whatever sits to its right.
        /// </summary>
        protected const int ControlRightMargin = 15;

        private readonly Setting _setting;

        protected Setting Setting
        {
            get { return _setting; }
        }

        protected SettingValueType(Setting setting)
        {
            _setting = setting;
        }

        public static ISettingValueType GetSettingValueTypeFrom(Setting setting)
        {
            try
            {
                // The class name is relative to the namespace that declares ISettingValueType. An
                // unqualified Type.GetType only searches the calling assembly and mscorlib, so the
                // class must live there.
                var valueType = typeof (ISettingValueType).Namespace + '.' + setting.ValueTypeClassname;

                var settingClass = Type.GetType(valueType);
                if (settingClass == null)
                {
                    throw new ApplicationException("Unknown setting value type [" + valueType + "]");

                }
                // Needs a public constructor taking a Setting. The unknown-type exception above is
                // also caught below, so it ends up as the inner exception of the wrapped one.
                var settingInstance = (ISettingValueType)Activator.CreateInstance(settingClass, setting);
                return settingInstance;
            }
            catch (Exception exception)
            {
                throw new ApplicationException("Error getting setting [" + setting.Name + "] value type class [" +
                                                setting.ValueTypeClassname + "] instance.", exception);
            }
        }
        public abstract string GetDisplayValue();

        public abstract void InitializeControl(Form form, Point controlLocation);

        public abstract void DoButtonOkClick(object sender, EventArgs e);

        public void ButtonOkClick(object sender, EventArgs e)
        {
            DoButtonOkClick(sender, e);

            // AfterSettingChanged runs only when the Setting reports IsDirty after the subclass
            // has committed.
            if (Setting.IsDirty)
            {
                AfterSettingChanged();
            }
        }

        public abstract void AfterSettingChanged();

        public abstract bool IsValid();
    }
}

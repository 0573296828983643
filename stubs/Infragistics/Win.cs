// Stand-in for the Infragistics WinForms controls (Infragistics.Win), not served: the shared
// types the console uses, on System.Windows.Forms. Looks are plain properties that keep their value.
using System;
using System.Drawing;
using System.IO;

namespace Infragistics.Win
{
	public enum DefaultableBoolean { Default, True, False }
	public enum UIElementBorderStyle { Default, None, Solid, Inset, Raised, Dotted, Dashed, Etched, Rounded1, Rounded4 }
	public enum ScaleImage { Default, Never, Always, OnlyWhenNeeded }
	public enum HAlign { Default, Left, Center, Right }
	public enum VAlign { Default, Top, Middle, Bottom }
	public enum Alpha { Default, UseAlphaLevel, Opaque, Transparent }
	public enum DropDownStyle { Default, DropDown, DropDownList }

	[Flags]
	public enum DrawPhase { None = 0, BeforeDrawElement = 1, BeforeDrawFocus = 2, AfterDrawElement = 4 }

	/// <summary>
	/// How a control or a part of it looks; the console's code reads Image.
	/// </summary>
	public class Appearance
	{
		public object Image { get; set; }
		public Color BackColor { get; set; }
		public Color BackColorDisabled { get; set; }
		public Color ForeColor { get; set; }
		public Color BorderColor { get; set; }
		public HAlign ImageHAlign { get; set; }
		public VAlign ImageVAlign { get; set; }
		public string TextHAlignAsString { get; set; }
		public string TextVAlignAsString { get; set; }
		public Alpha ThemedElementAlpha { get; set; }
	}

	public class ValueListItem
	{
		public object DataValue { get; set; }
		public string DisplayText { get; set; }

		public override string ToString() { return DisplayText; }
	}

	/// <summary>
	/// A part of a control under the mouse, with the object it shows.
	/// </summary>
	public class UIElement
	{
		private readonly object _context;

		public UIElement(UIElement parent, object context)
		{
			Parent = parent;
			_context = context;
		}

		public UIElement Parent { get; private set; }

		/// <summary>
		/// The object of that type that this element or one of its parents shows, or null.
		/// </summary>
		public object GetContext(Type type)
		{
			for (UIElement element = this; element != null; element = element.Parent)
			{
				if (element._context != null && type.IsInstanceOfType(element._context))
					return element._context;
			}
			return null;
		}
	}

	public class TextUIElement : UIElement { public TextUIElement(UIElement parent, object context) : base(parent, context) { } }
	public class CheckIndicatorUIElement : UIElement { public CheckIndicatorUIElement(UIElement parent, object context) : base(parent, context) { } }
	public class CheckEditorCheckBoxUIElement : UIElement { public CheckEditorCheckBoxUIElement(UIElement parent, object context) : base(parent, context) { } }

	public struct UIElementDrawParams
	{
		public Graphics Graphics;
	}

	public interface IUIElementDrawFilter
	{
		DrawPhase GetPhasesToFilter(ref UIElementDrawParams drawParams);
		bool DrawElement(DrawPhase drawPhase, ref UIElementDrawParams drawParams);
	}
}

namespace Infragistics.Win.AppStyling
{
	/// <summary>
	/// Loads an application style library (an XML document); this stand-in keeps the system look.
	/// </summary>
	public static class StyleManager
	{
		public static bool Load(Stream stream)
		{
			new System.Xml.XmlDocument().Load(stream);
			return true;
		}
	}
}

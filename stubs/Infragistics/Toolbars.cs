// Stand-in for the Infragistics UltraToolbarsManager (Infragistics.Win.UltraWinToolbars), not
// served: a ribbon of tabs, groups and button tools drawn as buttons in the top dock area; tools
// are found by key, SharedProps.Enabled shows on every button of the tool, and a click raises
// ToolClick with the tool.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinToolbars
{
	public enum RibbonToolSize { Default, Normal, ImageOnly, Large }
	public enum ToolbarStyle { Default, Office2003, Office2007, Office2010, RibbonOfficeCommunicator }
	public enum RuntimeCustomizationOptions { None, AllowCustomizeDialog, All }
	public enum MiniToolbarAutoShow { Default, Disabled, OnMouseHover }
	public enum GrabHandleStyle { Default, None, Standard, Office2003 }
	public enum FileMenuStyle { Default, ApplicationMenu, BackstageView }
	public enum DockedPosition { Top, Bottom, Left, Right, Floating }

	public class AppearancesLarge
	{
		public Appearance Appearance { get; set; }
	}

	public class SharedProps
	{
		private bool _enabled = true;

		internal event EventHandler EnabledChanged;

		public SharedProps()
		{
			AppearancesLarge = new AppearancesLarge();
		}

		public string Caption { get; set; }
		public AppearancesLarge AppearancesLarge { get; private set; }

		public bool Enabled
		{
			get { return _enabled; }
			set
			{
				_enabled = value;
				if (EnabledChanged != null)
					EnabledChanged(this, EventArgs.Empty);
			}
		}
	}

	public class InstanceProps
	{
		public RibbonToolSize PreferredSizeOnRibbon { get; set; }
	}

	public abstract class ToolBase
	{
		protected ToolBase(string key)
		{
			Key = key;
			SharedProps = new SharedProps();
			InstanceProps = new InstanceProps();
		}

		public string Key { get; private set; }
		public SharedProps SharedProps { get; internal set; }
		public SharedProps SharedPropsInternal { get { return SharedProps; } }
		public InstanceProps InstanceProps { get; private set; }
	}

	public class ButtonTool : ToolBase
	{
		public ButtonTool(string key) : base(key) { }
	}

	public class ToolsCollection : IEnumerable<ToolBase>
	{
		private readonly List<ToolBase> _tools = new List<ToolBase>();
		private readonly Action _changed;

		internal ToolsCollection(Action changed)
		{
			_changed = changed;
		}

		public int Count { get { return _tools.Count; } }
		public ToolBase this[int index] { get { return _tools[index]; } }
		public ToolBase this[string key] { get { return _tools.First(t => t.Key == key); } }
		internal bool Exists(string key) { return _tools.Any(t => t.Key == key); }

		public void AddRange(ToolBase[] tools)
		{
			_tools.AddRange(tools);
			_changed();
		}

		public IEnumerator<ToolBase> GetEnumerator() { return _tools.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class RibbonGroup
	{
		private bool _visible = true;
		internal UltraToolbarsManager Manager;

		public RibbonGroup(string key)
		{
			Key = key;
			Tools = new ToolsCollection(() => Changed());
		}

		public string Key { get; private set; }
		public string Caption { get; set; }
		public ToolsCollection Tools { get; private set; }

		public bool Visible
		{
			get { return _visible; }
			set
			{
				if (_visible == value)
					return;
				_visible = value;
				Changed();
			}
		}

		private void Changed()
		{
			if (Manager != null)
				Manager.LayoutChanged();
		}
	}

	public class KeyedCollection<T> : IEnumerable<T>
	{
		private readonly List<T> _items = new List<T>();
		private readonly Func<T, string> _key;
		private readonly Action<T> _added;

		internal KeyedCollection(Func<T, string> key, Action<T> added)
		{
			_key = key;
			_added = added;
		}

		public int Count { get { return _items.Count; } }
		public T this[int index] { get { return _items[index]; } }
		public T this[string key] { get { return _items.First(i => _key(i) == key); } }

		public void AddRange(T[] items)
		{
			foreach (T item in items)
			{
				_items.Add(item);
				_added(item);
			}
		}

		public IEnumerator<T> GetEnumerator() { return _items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class RibbonTab
	{
		internal UltraToolbarsManager Manager;

		public RibbonTab(string key)
		{
			Key = key;
			Groups = new KeyedCollection<RibbonGroup>(g => g.Key, g =>
			{
				g.Manager = Manager;
				if (Manager != null)
					Manager.LayoutChanged();
			});
		}

		public string Key { get; private set; }
		public string Caption { get; set; }
		public KeyedCollection<RibbonGroup> Groups { get; private set; }
	}

	public class QuickAccessToolbar
	{
		public bool Visible { get; set; }
	}

	public class Ribbon
	{
		private readonly UltraToolbarsManager _manager;

		internal Ribbon(UltraToolbarsManager manager)
		{
			_manager = manager;
			QuickAccessToolbar = new QuickAccessToolbar();
			NonInheritedRibbonTabs = new KeyedCollection<RibbonTab>(t => t.Key, t =>
			{
				t.Manager = _manager;
				foreach (RibbonGroup group in t.Groups)
					group.Manager = _manager;
				_manager.LayoutChanged();
			});
		}

		/// <summary>
		/// Ribbon.Visible is read only when a dock area rebuilds, so setting it alone changes
		/// nothing until the next layout change, whereas Infragistics shows or hides the ribbon at
		/// once; the QuickAccessToolbar and file menu are never drawn here.
		/// </summary>
		public bool Visible { get; set; }
		public QuickAccessToolbar QuickAccessToolbar { get; private set; }
		public KeyedCollection<RibbonTab> NonInheritedRibbonTabs { get; private set; }
		public KeyedCollection<RibbonTab> Tabs { get { return NonInheritedRibbonTabs; } }
		public FileMenuStyle FileMenuStyle { get; set; }
		public bool FileMenuButtonCaptionVisible { get; set; }
	}

	public class ToolbarSettings
	{
		public DefaultableBoolean AllowCustomize { get; set; }
		public DefaultableBoolean AllowHiding { get; set; }
		public GrabHandleStyle GrabHandleStyle { get; set; }
	}

	public class MenuSettings
	{
		public DefaultableBoolean ShowToolTips { get; set; }
	}

	public class MiniToolbar
	{
		public MiniToolbarAutoShow AutoShow { get; set; }
	}

	public class ToolClickEventArgs : EventArgs
	{
		public ToolClickEventArgs(ToolBase tool) { Tool = tool; }
		public ToolBase Tool { get; private set; }
	}

	public delegate void ToolClickEventHandler(object sender, ToolClickEventArgs e);

	public class UltraToolbarsManager : Component, ISupportInitialize
	{
		private readonly List<UltraToolbarsDockArea> _dockAreas = new List<UltraToolbarsDockArea>();

		public event ToolClickEventHandler ToolClick;

		public UltraToolbarsManager()
		{
			Tools = new ToolsCollection(LayoutChanged);
			Ribbon = new Ribbon(this);
			ToolbarSettings = new ToolbarSettings();
			MenuSettings = new MenuSettings();
			MiniToolbar = new MiniToolbar();
		}

		public UltraToolbarsManager(IContainer container) : this()
		{
			container.Add(this);
		}

		public ToolsCollection Tools { get; private set; }
		public Ribbon Ribbon { get; private set; }
		public ToolbarSettings ToolbarSettings { get; private set; }
		public MenuSettings MenuSettings { get; private set; }
		public MiniToolbar MiniToolbar { get; private set; }
		/// <summary>
		/// The properties from AlwaysShowMenusExpanded to UseLargeImagesOnMenu, along with the
		/// ToolbarSettings, MenuSettings and MiniToolbar objects, are only stored in this stub and
		/// change nothing shown, unlike Infragistics.
		/// </summary>
		public DefaultableBoolean AlwaysShowMenusExpanded { get; set; }
		public int DesignerFlags { get; set; }
		public Control DockWithinContainer { get; set; }
		public Type DockWithinContainerBaseType { get; set; }
		public bool LockToolbars { get; set; }
		public bool Office2007UICompatibility { get; set; }
		public RuntimeCustomizationOptions RuntimeCustomizationOptions { get; set; }
		public string SettingsKey { get; set; }
		public int ShowFullMenusDelay { get; set; }
		public bool ShowToolTips { get; set; }
		public ToolbarStyle Style { get; set; }
		public bool UseLargeImagesOnMenu { get; set; }

		public void BeginInit() { }
		public void EndInit() { LayoutChanged(); }

		internal void Attach(UltraToolbarsDockArea area)
		{
			_dockAreas.Add(area);
			area.ShowRibbon();
		}

		internal void LayoutChanged()
		{
			foreach (UltraToolbarsDockArea area in _dockAreas)
				area.ShowRibbon();
		}

		/// <summary>
		/// The tool of the manager's Tools that a group's tool of this key stands for.
		/// </summary>
		internal ToolBase RootTool(ToolBase tool)
		{
			return Tools.Exists(tool.Key) ? Tools[tool.Key] : tool;
		}

		internal void OnToolClick(ToolBase tool)
		{
			if (ToolClick != null)
				ToolClick(this, new ToolClickEventArgs(tool));
		}
	}

	/// <summary>
	/// The top dock area shows the ribbon's first tab: a box a visible group, a button a tool.
	/// </summary>
	public class UltraToolbarsDockArea : Control
	{
		private UltraToolbarsManager _manager;
		private readonly FlowLayoutPanel _groups = new FlowLayoutPanel { Dock = DockStyle.Fill, WrapContents = false };

		public UltraToolbarsDockArea()
		{
			Controls.Add(_groups);
		}

		private DockedPosition _dockedPosition;

		public int InitialResizeAreaExtent { get; set; }

		/// <summary>
		/// The side of the container the area docks to.
		/// </summary>
		public DockedPosition DockedPosition
		{
			get { return _dockedPosition; }
			set
			{
				_dockedPosition = value;
				Dock = value == DockedPosition.Top ? DockStyle.Top : value == DockedPosition.Bottom ? DockStyle.Bottom
					: value == DockedPosition.Left ? DockStyle.Left : value == DockedPosition.Right ? DockStyle.Right : DockStyle.None;
			}
		}

		public UltraToolbarsManager ToolbarsManager
		{
			get { return _manager; }
			set
			{
				_manager = value;
				_manager.Attach(this);
			}
		}

		internal void ShowRibbon()
		{
			foreach (Control old in _groups.Controls.Cast<Control>().ToArray())
				old.Dispose();
			// Only a top-docked area shows anything, and only the ribbon's first tab, with no tab
			// strip or selection, unlike Infragistics, which shows every tab's caption and the
			// selected tab's groups.
			if (_dockedPosition != DockedPosition.Top || !_manager.Ribbon.Visible || _manager.Ribbon.Tabs.Count == 0)
				return;
			Height = 100;
			foreach (RibbonGroup group in _manager.Ribbon.Tabs[0].Groups.Where(g => g.Visible))
			{
				var box = new GroupBox { Text = group.Caption, AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink };
				var buttons = new FlowLayoutPanel { Location = new Point(3, 16), AutoSize = true, AutoSizeMode = AutoSizeMode.GrowAndShrink, WrapContents = false };
				foreach (ToolBase groupTool in group.Tools)
					buttons.Controls.Add(NewButton(_manager.RootTool(groupTool)));
				box.Controls.Add(buttons);
				_groups.Controls.Add(box);
			}
		}

		private Button NewButton(ToolBase tool)
		{
			// Every button is 72 by 64 with the large image above the caption, and
			// InstanceProps.PreferredSizeOnRibbon is ignored; caption and image are read once, so
			// later changes show only after the next rebuild, whereas Infragistics honours the
			// preferred size and updates the tool at once.
			Appearance appearance = tool.SharedProps.AppearancesLarge.Appearance;
			var button = new Button
			{
				Text = tool.SharedProps.Caption,
				Image = appearance == null ? null : appearance.Image as Image,
				TextImageRelation = TextImageRelation.ImageAboveText,
				Size = new Size(72, 64),
				Enabled = tool.SharedProps.Enabled
			};
			EventHandler enabledChanged = (s, e) => button.Enabled = tool.SharedProps.Enabled;
			tool.SharedProps.EnabledChanged += enabledChanged;
			button.Disposed += (s, e) => tool.SharedProps.EnabledChanged -= enabledChanged;
			button.Click += (s, e) => _manager.OnToolClick(tool);
			return button;
		}
	}
}

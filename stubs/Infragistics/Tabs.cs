// Stand-in for the Infragistics UltraTabControl (Infragistics.Win.UltraWinTabControl), not
// served: tabs by key, each showing its page; a hidden tab leaves the strip.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Infragistics.Win.UltraWinTabs
{
	public enum TabLayoutStyle { SingleRowAutoSize, SingleRowFixed, SingleRowSizeToFit, MultiRowAutoSize }
}

namespace Infragistics.Win.UltraWinTabControl
{
	public enum UltraTabControlStyle { Default, Flat, BoldEtched, Excel, PropertyPage, Wizard }

	public class UltraTabPageControl : Panel
	{
	}

	public class UltraTabSharedControlsPage : UltraTabPageControl
	{
	}

	public class UltraTab
	{
		private bool _visible = true;

		public UltraTab()
		{
			Appearance = new Appearance();
		}

		internal UltraTabControl Owner { get; set; }
		public string Key { get; set; }
		public string Text { get; set; }
		public UltraTabPageControl TabPage { get; set; }
		public Appearance Appearance { get; set; }

		public bool Visible
		{
			get { return _visible; }
			set
			{
				_visible = value;
				if (Owner != null)
					Owner.ShowTabs();
			}
		}
	}

	public class UltraTabsCollection : List<UltraTab>
	{
		private readonly UltraTabControl _owner;

		internal UltraTabsCollection(UltraTabControl owner)
		{
			_owner = owner;
		}

		public UltraTab this[string key] { get { return this.First(t => t.Key == key); } }

		public new void AddRange(IEnumerable<UltraTab> tabs)
		{
			foreach (UltraTab tab in tabs)
			{
				tab.Owner = _owner;
				Add(tab);
			}
			_owner.ShowTabs();
		}
	}

	public class UltraTabControl : Panel, System.ComponentModel.ISupportInitialize
	{
		private readonly FlowLayoutPanel _strip = new FlowLayoutPanel { Dock = DockStyle.Top, Height = 24, WrapContents = false };
		private UltraTab _selectedTab;

		public UltraTabControl()
		{
			Tabs = new UltraTabsCollection(this);
			Appearance = new Appearance();
			Controls.Add(_strip);
		}

		public UltraTabsCollection Tabs { get; private set; }
		public UltraTabSharedControlsPage SharedControlsPage { get; set; }
		public Appearance Appearance { get; set; }
		/// <summary>
		/// DrawFilter, Style, TabLayoutStyle, TabsPerRow, AllowTabClosing, UseHotTracking,
		/// UseFlatMode and UseAppStyling are only stored here and change nothing shown, whereas
		/// Infragistics draws its tabs by them; this strip is always one row of flat buttons.
		/// </summary>
		public IUIElementDrawFilter DrawFilter { get; set; }
		public UltraTabControlStyle Style { get; set; }
		public Infragistics.Win.UltraWinTabs.TabLayoutStyle TabLayoutStyle { get; set; }
		public int TabsPerRow { get; set; }
		public bool AllowTabClosing { get; set; }
		public DefaultableBoolean UseHotTracking { get; set; }
		public DefaultableBoolean UseFlatMode { get; set; }
		public bool UseAppStyling { get; set; }

		public UltraTab SelectedTab
		{
			get { return _selectedTab; }
			set
			{
				_selectedTab = value;
				ShowTabs();
			}
		}

		public void BeginInit() { }
		public void EndInit() { }

		/// <summary>
		/// One button a visible tab in the strip; only the selected tab's page shows.
		/// </summary>
		internal void ShowTabs()
		{
			if (_selectedTab == null || !Tabs.Contains(_selectedTab))
				_selectedTab = Tabs.FirstOrDefault();
			_strip.Controls.Clear();
			foreach (UltraTab tab in Tabs.Where(t => t.Visible))
			{
				UltraTab clicked = tab;
				// A bold font on the selected tab's button is the stub's only mark of selection,
				// and the Appearance of tabs and control is never applied, unlike Infragistics.
				var button = new Button { Text = tab.Text, AutoSize = true, FlatStyle = FlatStyle.Flat, Font = tab == _selectedTab ? new Font(Font, FontStyle.Bold) : Font };
				button.Click += (s, e) => SelectedTab = clicked;
				_strip.Controls.Add(button);
			}
			foreach (UltraTab tab in Tabs.Where(t => t.TabPage != null))
			{
				tab.TabPage.Dock = DockStyle.Fill;
				tab.TabPage.Visible = tab == _selectedTab;
				if (tab == _selectedTab)
					tab.TabPage.BringToFront();
			}
		}
	}
}

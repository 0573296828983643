// Stand-in for the Infragistics WinForms controls (Infragistics.Win.Misc), not served: labels,
// buttons, panels and tiles on System.Windows.Forms.
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;

namespace Infragistics.Win.Misc
{
	public class UltraLabel : Label
	{
		private readonly Appearance _appearance = new Appearance();

		/// <summary>
		/// Assigning Appearance is ignored in this stub, and the getter keeps returning the object
		/// made with the label, whereas Infragistics stores the assigned appearance.
		/// </summary>
		public Appearance Appearance { get { return _appearance; } set { } }
	}

	public class UltraButton : Button
	{
		private readonly Appearance _appearance = new Appearance();

		/// <summary>
		/// As with UltraLabel, an assigned Appearance is dropped here, unlike Infragistics.
		/// </summary>
		public Appearance Appearance { get { return _appearance; } set { } }
	}

	/// <summary>
	/// A panel whose content goes into its ClientArea.
	/// </summary>
	public class UltraPanel : Panel
	{
		/// <summary>
		/// ClientArea returns the panel itself in this stub, while Infragistics gives a separate
		/// inner control that holds the panel's content.
		/// </summary>
		public Control ClientArea { get { return this; } }
	}

	public class TileSettings
	{
		public DefaultableBoolean ShowTileShadow { get; set; }
		public DefaultableBoolean ShowStateChangeButton { get; set; }
		public DefaultableBoolean ShowCloseButton { get; set; }
		public int HeaderExtent { get; set; }
		public Appearance HeaderAppearance { get; set; }
		public UIElementBorderStyle BorderStyle { get; set; }
	}

	/// <summary>
	/// A captioned tile showing one control.
	/// </summary>
	public class UltraTile : Panel
	{
		private readonly Label _header = new Label { Dock = DockStyle.Top, Height = 22, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
		private Control _control;

		public UltraTile()
		{
			Settings = new TileSettings();
			BorderStyle = BorderStyle.FixedSingle;
			Controls.Add(_header);
		}

		public TileSettings Settings { get; private set; }
		public bool AllowMoving { get; set; }
		public Point PositionInNormalMode { get; set; }

		public string Caption
		{
			get { return _header.Text; }
			set { _header.Text = value; }
		}

		public Control Control
		{
			get { return _control; }
			set
			{
				_control = value;
				_control.Dock = DockStyle.Fill;
				_control.BringToFront();
			}
		}
	}

	/// <summary>
	/// Lays its tiles out in columns and rows by their PositionInNormalMode.
	/// </summary>
	public class UltraTilePanel : Panel, System.ComponentModel.ISupportInitialize
	{
		private readonly TilesCollection _tiles;

		public UltraTilePanel()
		{
			_tiles = new TilesCollection(this);
		}

		public Collection<UltraTile> Tiles { get { return _tiles; } }
		public Appearance Appearance { get; set; }
		public new UIElementBorderStyle BorderStyle { get; set; }
		public int MaximumVisibleLargeTiles { get; set; }
		public Size NormalModeDimensions { get; set; }
		public DefaultableBoolean UseOsThemes { get; set; }

		public void BeginInit() { }
		public void EndInit() { }

		protected override void OnLayout(LayoutEventArgs levent)
		{
			base.OnLayout(levent);
			int columns = 1, rows = 1;
			foreach (UltraTile tile in _tiles)
			{
				columns = System.Math.Max(columns, tile.PositionInNormalMode.X + 1);
				rows = System.Math.Max(rows, tile.PositionInNormalMode.Y + 1);
			}
			Size cell = new Size(ClientSize.Width / columns, ClientSize.Height / rows);
			foreach (UltraTile tile in _tiles)
			{
				tile.Bounds = new Rectangle(tile.PositionInNormalMode.X * cell.Width + 4, tile.PositionInNormalMode.Y * cell.Height + 4,
					cell.Width - 8, cell.Height - 8);
			}
		}

		private sealed class TilesCollection : Collection<UltraTile>
		{
			private readonly UltraTilePanel _panel;

			public TilesCollection(UltraTilePanel panel)
			{
				_panel = panel;
			}

			protected override void InsertItem(int index, UltraTile item)
			{
				base.InsertItem(index, item);
				_panel.Controls.Add(item);
			}
		}
	}
}

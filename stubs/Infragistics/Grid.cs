// Stand-in for the Infragistics UltraGrid (Infragistics.Win.UltraWinGrid), not served: shows the
// rows of the UltraDataSource it is bound to in a DataGridView, in the data source's column order
// and keys, with the layout (captions, widths, hidden columns, fitting the columns to the grid's
// width) the designer gives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Infragistics.Win.UltraWinDataSource;

namespace Infragistics.Win.UltraWinGrid
{
	public enum Activation { AllowEdit, NoEdit, Disabled, ActivateOnly }
	public enum CellClickAction { Default, Edit, EditAndSelectText, RowSelect, CellSelect }
	public enum SelectType { Default, None, Single, Extended, SingleAutoDrag, ExtendedAutoDrag }
	public enum SortIndicator { Default, None, Ascending, Descending, Disabled }
	public enum ScrollStyle { Default, Deferred, Immediate }
	public enum ScrollBounds { Default, ScrollToLastItem, ScrollToFill }
	public enum TabNavigation { Default, NextCell, NextControl, NextControlOnLastCell }
	public enum AutoFitStyle { None, ResizeAllColumns, ExtendLastColumn }
	public enum AllowAddNew { Default, No, Yes, TabRepeat, FixedAddRowOnTop, FixedAddRowOnBottom }
	public enum HeaderCheckBoxVisibility { Default, Never, Always, WhenDataTypeIsBoolean }
	public enum HeaderCheckBoxSynchronization { Default, None, Band, RowsCollection }
	public enum HeaderCheckBoxAlignment { Default, Left, Right, Center, Top, Bottom }
	public enum HeaderClickAction { Default, Select, SortSingle, SortMulti }

	public class ColumnHeader
	{
		public int VisiblePosition { get; set; }
		public string Caption { get; set; }
		public HeaderCheckBoxVisibility CheckBoxVisibility { get; set; }
		public HeaderCheckBoxSynchronization CheckBoxSynchronization { get; set; }
		public HeaderCheckBoxAlignment CheckBoxAlignment { get; set; }
		public Appearance Appearance { get; set; }
	}

	public class UltraGridColumn
	{
		private int _width;
		private CheckState _headerCheckState = CheckState.Unchecked;
		internal DataGridViewColumn ViewColumn;

		public UltraGridColumn(string key)
		{
			Key = key;
			Header = new ColumnHeader();
			CellAppearance = new Appearance();
		}

		/// <summary>
		/// The index, valueList and sortPriority arguments are dropped, so this column gets no
		/// value list or sort order, which Infragistics would keep.
		/// </summary>
		public UltraGridColumn(string key, int index, object valueList, int sortPriority, SortIndicator sortIndicator, bool hidden)
			: this(key)
		{
			SortIndicator = sortIndicator;
			Hidden = hidden;
		}

		public string Key { get; private set; }
		public ColumnHeader Header { get; private set; }
		public Activation CellActivation { get; set; }
		public CellClickAction CellClickAction { get; set; }
		public bool Hidden { get; set; }
		public string Format { get; set; }
		public SortIndicator SortIndicator { get; set; }
		public int MinWidth { get; set; }
		public int MaxWidth { get; set; }
		public bool LockedWidth { get; set; }
		public Appearance CellAppearance { get; set; }

		/// <summary>
		/// Only Width reaches a view column already built; Hidden, Header.Caption and Format count
		/// only from the next Rebuild, and MinWidth, MaxWidth and LockedWidth are never read, while
		/// Infragistics applies all of these at once.
		/// </summary>
		public int Width
		{
			get { return _width; }
			set
			{
				_width = value;
				if (ViewColumn != null && value > 0)
				{
					ViewColumn.Width = value;
					ViewColumn.FillWeight = value;
				}
			}
		}

		/// <summary>
		/// Checking or unchecking the header sets every row's cell of this column to match.
		/// </summary>
		public void SetHeaderCheckedState(RowsCollection rows, CheckState state)
		{
			_headerCheckState = state;
			if (state == CheckState.Indeterminate || Header.CheckBoxSynchronization == HeaderCheckBoxSynchronization.None)
				return;
			foreach (UltraGridRow row in rows)
				row.Cells[Key].Value = state == CheckState.Checked;
		}

		public CheckState GetHeaderCheckedState(RowsCollection rows)
		{
			return _headerCheckState;
		}
	}

	public class ColumnsCollection : IEnumerable<UltraGridColumn>
	{
		private readonly List<UltraGridColumn> _columns = new List<UltraGridColumn>();

		public void AddRange(object[] columns)
		{
			foreach (UltraGridColumn column in columns)
				_columns.Add(column);
		}

		public void Add(UltraGridColumn column) { _columns.Add(column); }

		public bool Exists(string key) { return _columns.Any(c => c.Key == key); }

		public int Count { get { return _columns.Count; } }

		public UltraGridColumn this[int index] { get { return _columns[index]; } }

		public UltraGridColumn this[string key]
		{
			get
			{
				UltraGridColumn column = _columns.FirstOrDefault(c => c.Key == key);
				if (column == null)
					throw new ArgumentException("Key not found: " + key, "key");
				return column;
			}
		}

		public IEnumerator<UltraGridColumn> GetEnumerator() { return _columns.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class UltraGridBand
	{
		private readonly ColumnsCollection _columns = new ColumnsCollection();

		public UltraGridBand(string key, int parentColumnIndex)
		{
			Key = key;
		}

		public string Key { get; private set; }
		public ColumnsCollection Columns { get { return _columns; } }
	}

	public class BandsCollection : List<UltraGridBand>
	{
	}

	public class BandsSerializer
	{
		private readonly BandsCollection _bands;

		internal BandsSerializer(BandsCollection bands)
		{
			_bands = bands;
		}

		public void Add(UltraGridBand band) { _bands.Add(band); }
	}

	public class UltraGridOverride
	{
		public SelectType SelectTypeRow { get; set; }
		public SelectType SelectTypeCol { get; set; }
		public SelectType SelectTypeCell { get; set; }
		public DefaultableBoolean RowSelectors { get; set; }
		public CellClickAction CellClickAction { get; set; }
		public DefaultableBoolean AllowUpdate { get; set; }
		public DefaultableBoolean AllowDelete { get; set; }
		public AllowAddNew AllowAddNew { get; set; }
		public HeaderClickAction HeaderClickAction { get; set; }
	}

	/// <summary>
	/// The grid's element tree as far as the console reads it: the element under the mouse.
	/// </summary>
	public class UltraGridUIElement : UIElement
	{
		internal UltraGridUIElement() : base(null, null) { }

		public UIElement LastElementEntered { get; internal set; }
	}

	public class HeaderUIElement : UIElement { public HeaderUIElement(UIElement parent, object context) : base(parent, context) { } }
	public class HeaderCheckBoxUIElement : UIElement { public HeaderCheckBoxUIElement(UIElement parent, object context) : base(parent, context) { } }

	public class UltraGridLayout
	{
		private readonly BandsCollection _bands = new BandsCollection();
		private readonly UltraGridUIElement _uiElement = new UltraGridUIElement();

		internal UltraGridLayout()
		{
			Override = new UltraGridOverride();
			BandsSerializer = new BandsSerializer(_bands);
		}

		public BandsCollection Bands { get { return _bands; } }
		public BandsSerializer BandsSerializer { get; private set; }
		public UltraGridOverride Override { get; private set; }
		public UltraGridUIElement UIElement { get { return _uiElement; } }
		public TabNavigation TabNavigation { get; set; }
		public ScrollStyle ScrollStyle { get; set; }
		public ScrollBounds ScrollBounds { get; set; }
		public int MaxRowScrollRegions { get; set; }
		public AutoFitStyle AutoFitStyle { get; set; }
	}

	public class UltraGridCell
	{
		internal UltraGridCell(UltraGridRow row, UltraGridColumn column, int dataIndex)
		{
			Row = row;
			Column = column;
			DataIndex = dataIndex;
			Appearance = new Appearance();
		}

		internal int DataIndex { get; private set; }
		public UltraGridRow Row { get; private set; }
		public UltraGridColumn Column { get; private set; }
		public Appearance Appearance { get; private set; }

		public object Value
		{
			get { return Row.Values[DataIndex]; }
			set
			{
				Row.Values[DataIndex] = value;
				Row.Grid.ShowValue(this);
			}
		}
	}

	public class CellsCollection : IEnumerable<UltraGridCell>
	{
		private readonly List<UltraGridCell> _cells;

		internal CellsCollection(List<UltraGridCell> cells)
		{
			_cells = cells;
		}

		public UltraGridCell this[int index] { get { return _cells[index]; } }

		public UltraGridCell this[string key]
		{
			get
			{
				UltraGridCell cell = _cells.FirstOrDefault(c => c.Column.Key == key);
				if (cell == null)
					throw new ArgumentException("Key not found: " + key, "key");
				return cell;
			}
		}

		public IEnumerator<UltraGridCell> GetEnumerator() { return _cells.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class UltraGridRow
	{
		internal UltraGridRow(UltraGrid grid, int index, object[] values, IList<UltraGridColumn> columns)
		{
			Grid = grid;
			Index = index;
			// The row keeps its own copy of the values, so a cell value set through the grid never
			// reaches the UltraDataSource row, whereas Infragistics writes cell values back to the
			// bound data.
			Values = (object[])values.Clone();
			var cells = new List<UltraGridCell>();
			for (int i = 0; i < columns.Count; i++)
				cells.Add(new UltraGridCell(this, columns[i], i));
			Cells = new CellsCollection(cells);
		}

		internal UltraGrid Grid { get; private set; }
		internal object[] Values { get; private set; }
		public int Index { get; private set; }
		public CellsCollection Cells { get; private set; }

		public object GetCellValue(string columnKey) { return Cells[columnKey].Value; }

		public bool Selected
		{
			get { return Grid.Selected.Rows.Contains(this); }
			set
			{
				if (value)
					Grid.Selected.Rows.Add(this);
				else
					Grid.Selected.Rows.Remove(this);
			}
		}
	}

	public class RowsCollection : IEnumerable<UltraGridRow>
	{
		internal readonly List<UltraGridRow> Items = new List<UltraGridRow>();

		public int Count { get { return Items.Count; } }
		public UltraGridRow this[int index] { get { return Items[index]; } }

		/// <summary>
		/// The rows as an array (of UltraGridRow).
		/// </summary>
		public object[] All { get { return Items.ToArray(); } }

		public IEnumerator<UltraGridRow> GetEnumerator() { return Items.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	/// <summary>
	/// The selected rows; a change is shown in the grid and raises AfterSelectChange.
	/// </summary>
	public class SelectedRowsCollection : IEnumerable<UltraGridRow>
	{
		private readonly UltraGrid _grid;
		private readonly List<UltraGridRow> _rows = new List<UltraGridRow>();

		internal SelectedRowsCollection(UltraGrid grid)
		{
			_grid = grid;
		}

		public int Count { get { return _rows.Count; } }
		public UltraGridRow this[int index] { get { return _rows[index]; } }
		public bool Contains(UltraGridRow row) { return _rows.Contains(row); }

		public void Add(UltraGridRow row)
		{
			if (!_rows.Contains(row))
				Change(() => _rows.Add(row));
		}

		public void Remove(UltraGridRow row)
		{
			if (_rows.Contains(row))
				Change(() => _rows.Remove(row));
		}

		public void AddRange(UltraGridRow[] rows)
		{
			Change(() => _rows.AddRange(rows.Where(r => !_rows.Contains(r)).ToArray()));
		}

		public void Clear()
		{
			Change(() => _rows.Clear());
		}

		internal void Set(IEnumerable<UltraGridRow> rows)
		{
			_rows.Clear();
			_rows.AddRange(rows);
		}

		private void Change(Action change)
		{
			change();
			_grid.ShowSelection();
		}

		public IEnumerator<UltraGridRow> GetEnumerator() { return _rows.GetEnumerator(); }
		IEnumerator IEnumerable.GetEnumerator() { return GetEnumerator(); }
	}

	public class Selected
	{
		internal Selected(UltraGrid grid)
		{
			Rows = new SelectedRowsCollection(grid);
		}

		public SelectedRowsCollection Rows { get; private set; }
	}

	public class RowScrollRegion
	{
		private readonly UltraGrid _grid;

		internal RowScrollRegion(UltraGrid grid)
		{
			_grid = grid;
		}

		public void ScrollRowIntoView(UltraGridRow row)
		{
			_grid.ScrollIntoView(row);
		}
	}

	public class DoubleClickRowEventArgs : EventArgs
	{
		public DoubleClickRowEventArgs(UltraGridRow row) { Row = row; }
		public UltraGridRow Row { get; private set; }
	}

	public class AfterSelectChangeEventArgs : EventArgs
	{
		public AfterSelectChangeEventArgs(Type type) { Type = type; }
		public Type Type { get; private set; }
	}

	public class CancelableCellEventArgs : CancelEventArgs
	{
		public CancelableCellEventArgs(UltraGridCell cell) { Cell = cell; }
		public UltraGridCell Cell { get; private set; }
	}

	public delegate void DoubleClickRowEventHandler(object sender, DoubleClickRowEventArgs e);
	public delegate void AfterSelectChangeEventHandler(object sender, AfterSelectChangeEventArgs e);
	public delegate void CancelableCellEventHandler(object sender, CancelableCellEventArgs e);

	public class UltraGrid : UserControl, ISupportInitialize
	{
		private readonly GridView _view;
		private readonly UltraGridLayout _layout = new UltraGridLayout();
		private readonly RowsCollection _rows = new RowsCollection();
		private readonly Selected _selected;
		private readonly List<UltraGridColumn> _columns = new List<UltraGridColumn>();
		private UltraDataSource _dataSource;
		private bool _showingSelection;

		public event DoubleClickRowEventHandler DoubleClickRow;
		public event AfterSelectChangeEventHandler AfterSelectChange;
		public event CancelableCellEventHandler BeforeCellActivate;

		public UltraGrid()
		{
			_selected = new Selected(this);
			ActiveRowScrollRegion = new RowScrollRegion(this);
			// The view is always read-only, so CellActivation, AllowUpdate, AllowDelete and
			// AllowAddNew change nothing here and the user edits no cell, check boxes included,
			// unlike Infragistics with its default settings.
			_view = new GridView(this)
			{
				Dock = DockStyle.Fill,
				ReadOnly = true,
				AllowUserToAddRows = false,
				AllowUserToDeleteRows = false,
				AllowUserToResizeRows = false,
				SelectionMode = DataGridViewSelectionMode.FullRowSelect,
				BackgroundColor = SystemColors.Window,
				RowHeadersVisible = false
			};
			_view.SelectionChanged += (s, e) => ViewSelectionChanged();
			_view.CellDoubleClick += (s, e) =>
			{
				if (e.RowIndex >= 0 && DoubleClickRow != null)
					DoubleClickRow(this, new DoubleClickRowEventArgs(_rows[e.RowIndex]));
			};
			_view.CellEnter += (s, e) =>
			{
				// Setting Cancel in a handler has no effect here; in Infragistics it keeps the
				// cell from being activated.
				if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && BeforeCellActivate != null)
					BeforeCellActivate(this, new CancelableCellEventArgs(CellAt(e.RowIndex, e.ColumnIndex)));
			};
			_view.CellPainting += ViewCellPainting;
			_view.KeyDown += (s, e) => OnKeyDown(e);
			_view.MouseUp += (s, e) => OnMouseUp(e);
			Controls.Add(_view);
		}

		public UltraGridLayout DisplayLayout { get { return _layout; } }
		public RowsCollection Rows { get { return _rows; } }
		public Selected Selected { get { return _selected; } }
		public RowScrollRegion ActiveRowScrollRegion { get; private set; }
		public IUIElementDrawFilter DrawFilter { get; set; }

		public object DataSource
		{
			get { return _dataSource; }
			set
			{
				if (_dataSource != null)
					_dataSource.RowsChanged -= DataSourceRowsChanged;
				// Only an UltraDataSource binds; any other value, such as a DataTable or a list,
				// leaves the grid empty, whereas Infragistics binds any IList or IListSource.
				_dataSource = value as UltraDataSource;
				if (_dataSource != null)
					_dataSource.RowsChanged += DataSourceRowsChanged;
				Rebuild();
			}
		}

		public void BeginInit() { }
		public void EndInit() { Rebuild(); }

		/// <summary>
		/// Only this first band is ever shown; further bands in the layout and child rows are not
		/// displayed, as they are in Infragistics.
		/// </summary>
		private UltraGridBand Band
		{
			get
			{
				if (_layout.Bands.Count == 0)
					_layout.Bands.Add(new UltraGridBand("Band 0", -1));
				return _layout.Bands[0];
			}
		}

		private void DataSourceRowsChanged(object sender, EventArgs e)
		{
			if (_dataSource.Rows.Count == _rows.Count + 1 && _columns.Count == _dataSource.Band.Columns.Count)
				AddRow(_dataSource.Rows[_rows.Count]);
			else
				Rebuild();
		}

		/// <summary>
		/// Columns in the data source's order and keys, placed by the layout's visible positions.
		/// </summary>
		private void Rebuild()
		{
			_view.Rows.Clear();
			_view.Columns.Clear();
			_rows.Items.Clear();
			_columns.Clear();
			_selected.Rows.Set(new UltraGridRow[0]);
			if (_dataSource == null)
				return;
			foreach (UltraDataColumn dataColumn in _dataSource.Band.Columns)
			{
				if (!Band.Columns.Exists(dataColumn.Key))
					Band.Columns.Add(new UltraGridColumn(dataColumn.Key));
				_columns.Add(Band.Columns[dataColumn.Key]);
			}
			var dataTypes = _dataSource.Band.Columns.ToDictionary(c => c.Key, c => c.DataType);
			foreach (UltraGridColumn column in _columns.OrderBy(c => c.Header.VisiblePosition).ThenBy(c => _columns.IndexOf(c)))
			{
				Type type = dataTypes[column.Key];
				DataGridViewColumn viewColumn = type == typeof(bool) ? new DataGridViewCheckBoxColumn()
					: typeof(Image).IsAssignableFrom(type) ? new DataGridViewImageColumn()
					: (DataGridViewColumn)new DataGridViewTextBoxColumn();
				viewColumn.Name = column.Key;
				viewColumn.HeaderText = column.Header.Caption ?? column.Key;
				viewColumn.Visible = !column.Hidden;
				viewColumn.Width = column.Width > 0 ? column.Width : 100;
				viewColumn.FillWeight = viewColumn.Width;
				viewColumn.DefaultCellStyle.Format = column.Format;
				// Sorting is off for every column, so SortIndicator and a HeaderClickAction of
				// SortSingle or SortMulti do nothing here.
				viewColumn.SortMode = DataGridViewColumnSortMode.NotSortable;
				column.ViewColumn = viewColumn;
				_view.Columns.Add(viewColumn);
			}
			// ResizeAllColumns: the visible columns share the grid's width in proportion to the
			// widths set, whenever the grid is resized.
			_view.AutoSizeColumnsMode = _layout.AutoFitStyle == AutoFitStyle.ResizeAllColumns ? DataGridViewAutoSizeColumnsMode.Fill : DataGridViewAutoSizeColumnsMode.None;
			// Above, ExtendLastColumn is treated as None, leaving any spare width empty where
			// Infragistics widens the last column; here every SelectTypeRow but Single allows
			// picking many rows, None included, though Infragistics then lets no row be selected.
			_view.MultiSelect = _layout.Override.SelectTypeRow != SelectType.Single;
			foreach (UltraDataRow dataRow in _dataSource.Rows)
				AddRow(dataRow);
		}

		private void AddRow(UltraDataRow dataRow)
		{
			var row = new UltraGridRow(this, _rows.Count, dataRow.Values, _columns);
			_rows.Items.Add(row);
			_view.Rows.Add(_view.Columns.Cast<DataGridViewColumn>().Select(c => row.Cells[c.Name].Value).ToArray());
			ApplySelection();
		}

		private UltraGridCell CellAt(int rowIndex, int viewColumnIndex)
		{
			return _rows[rowIndex].Cells[_view.Columns[viewColumnIndex].Name];
		}

		internal void ShowValue(UltraGridCell cell)
		{
			if (cell.Row.Index < _view.Rows.Count)
				_view.Rows[cell.Row.Index].Cells[cell.Column.Key].Value = cell.Value;
		}

		internal void ShowSelection()
		{
			ApplySelection();
			RaiseAfterSelectChange();
		}

		/// <summary>
		/// The selected rows are drawn highlighted by their own style, whatever row the view
		/// itself holds selected.
		/// </summary>
		private void ApplySelection()
		{
			_showingSelection = true;
			try
			{
				foreach (UltraGridRow row in _rows)
				{
					bool selected = _selected.Rows.Contains(row);
					DataGridViewRow viewRow = _view.Rows[row.Index];
					viewRow.Selected = selected;
					viewRow.DefaultCellStyle.BackColor = viewRow.DefaultCellStyle.SelectionBackColor = selected ? SystemColors.Highlight : SystemColors.Window;
					viewRow.DefaultCellStyle.ForeColor = viewRow.DefaultCellStyle.SelectionForeColor = selected ? SystemColors.HighlightText : SystemColors.WindowText;
				}
			}
			finally
			{
				_showingSelection = false;
			}
		}

		/// <summary>
		/// Only the user's mouse and keys select; the view's own choice of a first row is ignored.
		/// </summary>
		private void ViewSelectionChanged()
		{
			if (_showingSelection || !_view.UserSelecting)
				return;
			_selected.Rows.Set(_view.SelectedRows.Cast<DataGridViewRow>().OrderBy(r => r.Index).Select(r => _rows[r.Index]));
			ShowSelection();
		}

		private void RaiseAfterSelectChange()
		{
			if (AfterSelectChange != null)
				AfterSelectChange(this, new AfterSelectChangeEventArgs(typeof(UltraGridRow)));
		}

		internal void ScrollIntoView(UltraGridRow row)
		{
			if (row.Index < _view.Rows.Count && !_view.Rows[row.Index].Displayed && _view.Rows[row.Index].Visible)
				_view.FirstDisplayedScrollingRowIndex = row.Index;
		}

		/// <summary>
		/// What a mouse press at this point is over, as the console reads it.
		/// </summary>
		internal UIElement ElementAt(Point point)
		{
			DataGridView.HitTestInfo hit = _view.HitTest(point.X, point.Y);
			if (hit.ColumnIndex < 0)
				return null;
			UltraGridColumn column = _columns.First(c => c.Key == _view.Columns[hit.ColumnIndex].Name);
			if (hit.Type == DataGridViewHitTestType.ColumnHeader)
				return new TextUIElement(new HeaderUIElement(null, column), column);
			if (hit.Type != DataGridViewHitTestType.Cell)
				return null;
			UltraGridCell cell = CellAt(hit.RowIndex, hit.ColumnIndex);
			return cell.Value is bool ? new CheckIndicatorUIElement(new UIElement(null, cell), cell) : new UIElement(null, cell);
		}

		private void ViewCellPainting(object sender, DataGridViewCellPaintingEventArgs e)
		{
			DataGridViewPaintParts parts = e.PaintParts;
			var drawParams = new UIElementDrawParams { Graphics = e.Graphics };
			// The DrawFilter is consulted only for BeforeDrawFocus, with params holding just
			// Graphics, and can only remove the focus frame; Infragistics offers it each phase and
			// element it asks for.
			if (DrawFilter != null && (DrawFilter.GetPhasesToFilter(ref drawParams) & DrawPhase.BeforeDrawFocus) != 0
				&& DrawFilter.DrawElement(DrawPhase.BeforeDrawFocus, ref drawParams))
				parts &= ~DataGridViewPaintParts.Focus;
			// Of all Appearance settings only a cell's Image is drawn; colors and fonts in cell,
			// column or header appearances are ignored.
			Image image = e.RowIndex >= 0 && e.ColumnIndex >= 0 ? CellAt(e.RowIndex, e.ColumnIndex).Appearance.Image as Image : null;
			if (image == null)
			{
				e.Paint(e.ClipBounds, parts);
			}
			else
			{
				e.Paint(e.ClipBounds, parts & ~DataGridViewPaintParts.ContentForeground);
				e.Graphics.DrawImage(image, e.CellBounds.Left + 2, e.CellBounds.Top + (e.CellBounds.Height - image.Height) / 2, image.Width, image.Height);
				var textBounds = new Rectangle(e.CellBounds.Left + image.Width + 4, e.CellBounds.Top, e.CellBounds.Width - image.Width - 4, e.CellBounds.Height);
				TextRenderer.DrawText(e.Graphics, Convert.ToString(e.FormattedValue), e.CellStyle.Font, textBounds,
					_view.Rows[e.RowIndex].Selected ? e.CellStyle.SelectionForeColor : e.CellStyle.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis);
			}
			e.Handled = true;
		}

		/// <summary>
		/// A press on a cell whose column edits on click leaves the selection to the console; the
		/// element under the mouse is kept for its MouseUp.
		/// </summary>
		private sealed class GridView : DataGridView
		{
			private readonly UltraGrid _grid;

			public GridView(UltraGrid grid)
			{
				_grid = grid;
			}

			public bool UserSelecting { get; private set; }

			protected override void OnHandleCreated(EventArgs e)
			{
				base.OnHandleCreated(e);
				_grid.ApplySelection();
			}

			protected override void OnMouseDown(MouseEventArgs e)
			{
				UIElement element = _grid.ElementAt(e.Location);
				_grid._layout.UIElement.LastElementEntered = element;
				var cell = element == null ? null : element.GetContext(typeof(UltraGridCell)) as UltraGridCell;
				if (cell != null && cell.Column.CellClickAction == CellClickAction.Edit)
					return;
				UserSelecting = true;
				try
				{
					base.OnMouseDown(e);
				}
				finally
				{
					UserSelecting = false;
				}
			}

			protected override bool ProcessDataGridViewKey(KeyEventArgs e)
			{
				UserSelecting = true;
				try
				{
					return base.ProcessDataGridViewKey(e);
				}
				finally
				{
					UserSelecting = false;
				}
			}
		}
	}
}

// Stand-in for the Infragistics UltraDataSource (Infragistics.Win.UltraWinDataSource), not
// served: a band of typed columns and rows of values, which a bound UltraGrid shows.
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Infragistics.Win.UltraWinDataSource
{
	public class UltraDataColumn
	{
		public UltraDataColumn(string key)
		{
			Key = key;
			DataType = typeof(string);
			AllowDBNull = DefaultableBoolean.Default;
		}

		public string Key { get; private set; }
		public Type DataType { get; set; }
		public DefaultableBoolean AllowDBNull { get; set; }
	}

	public class UltraDataColumnsCollection : List<UltraDataColumn>
	{
		public void AddRange(object[] columns)
		{
			foreach (UltraDataColumn column in columns)
				Add(column);
		}
	}

	public class UltraDataBand
	{
		private readonly UltraDataColumnsCollection _columns = new UltraDataColumnsCollection();

		public UltraDataColumnsCollection Columns { get { return _columns; } }
		public DefaultableBoolean ReadOnly { get; set; }
	}

	public class UltraDataRow
	{
		internal UltraDataRow(object[] values)
		{
			Values = values;
		}

		internal object[] Values { get; private set; }
	}

	/// <summary>
	/// The rows; every change is announced to the bound grids.
	/// </summary>
	public class UltraDataRowsCollection : List<UltraDataRow>
	{
		private readonly UltraDataSource _source;

		internal UltraDataRowsCollection(UltraDataSource source)
		{
			_source = source;
		}

		public UltraDataRow Add(object[] values)
		{
			var row = new UltraDataRow(values);
			base.Add(row);
			_source.OnRowsChanged();
			return row;
		}

		/// <summary>
		/// Only this Add and this Clear announce a change; Insert, Remove, an indexer set, or Clear
		/// called through List&lt;UltraDataRow&gt; alter rows without bound grids hearing of it.
		/// </summary>
		public new void Clear()
		{
			base.Clear();
			_source.OnRowsChanged();
		}
	}

	public class UltraDataSource : Component, ISupportInitialize
	{
		private readonly UltraDataBand _band = new UltraDataBand();
		private readonly UltraDataRowsCollection _rows;

		public event EventHandler RowsChanged;

		public UltraDataSource()
		{
			_rows = new UltraDataRowsCollection(this);
		}

		public UltraDataSource(IContainer container) : this()
		{
			container.Add(this);
		}

		public UltraDataBand Band { get { return _band; } }
		public UltraDataRowsCollection Rows { get { return _rows; } }

		public void BeginInit() { }
		public void EndInit() { }

		internal void OnRowsChanged()
		{
			if (RowsChanged != null)
				RowsChanged(this, EventArgs.Empty);
		}
	}
}

// Stand-in for CSLA .NET's business object bases (not served), with the members this product calls.
using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace Csla
{
	/// <summary>
	/// An editable object: new until fetched or saved, dirty once a property changed.
	/// </summary>
	[Serializable]
	public abstract class BusinessBase<T> : Core.IBusinessObject where T : BusinessBase<T>
	{
		private bool _isNew = true;
		private bool _isDirty = true;
		private bool _isDeleted;

		public bool IsNew { get { return _isNew; } }
		public bool IsDirty { get { return _isDirty; } }
		public bool IsDeleted { get { return _isDeleted; } }

		protected abstract object GetIdValue();

		/// <summary>
		/// No authorization rules are defined in this product: every property may be read.
		/// </summary>
		protected bool CanReadProperty(bool throwOnFalse) { return true; }

		protected bool CanWriteProperty(bool throwOnFalse) { return true; }

		protected void PropertyHasChanged() { _isDirty = true; }

		public void MarkOld() { _isNew = false; _isDirty = false; }

		public void Delete() { _isDeleted = true; _isDirty = true; }

		/// <summary>
		/// Sends the object through the data portal to DataPortal_Insert, DataPortal_Update or
		/// DataPortal_DeleteSelf, and returns the saved object.
		/// </summary>
		public virtual T Save()
		{
			if (IsDeleted && IsNew)
				return (T)this;
			return DataPortal.Update((T)this);
		}

		public T Clone()
		{
			using (var stream = new MemoryStream())
			{
				var formatter = new BinaryFormatter();
				formatter.Serialize(stream, this);
				stream.Position = 0;
				return (T)formatter.Deserialize(stream);
			}
		}

		public override bool Equals(object obj)
		{
			var other = obj as T;
			return other != null && Equals(GetIdValue(), other.GetIdValue());
		}

		public override int GetHashCode()
		{
			object id = GetIdValue();
			return id == null ? 0 : id.GetHashCode();
		}

		protected virtual void DataPortal_Insert() { throw new NotSupportedException("Insert is not supported."); }
		protected virtual void DataPortal_Update() { throw new NotSupportedException("Update is not supported."); }
		protected virtual void DataPortal_DeleteSelf() { throw new NotSupportedException("Delete is not supported."); }
	}

	/// <summary>
	/// A list that only its own fetch may fill, while it lifts IsReadOnly.
	/// </summary>
	[Serializable]
	public abstract class ReadOnlyListBase<T, C> : Collection<C> where T : ReadOnlyListBase<T, C>
	{
		private bool _isReadOnly = true;

		public bool IsReadOnly
		{
			get { return _isReadOnly; }
			protected set { _isReadOnly = value; }
		}

		protected override void InsertItem(int index, C item) { CheckWritable(); base.InsertItem(index, item); }
		protected override void SetItem(int index, C item) { CheckWritable(); base.SetItem(index, item); }
		protected override void RemoveItem(int index) { CheckWritable(); base.RemoveItem(index); }
		protected override void ClearItems() { CheckWritable(); base.ClearItems(); }

		private void CheckWritable()
		{
			if (_isReadOnly)
				throw new NotSupportedException("The list is read only.");
		}
	}

	/// <summary>
	/// A command that runs its DataPortal_Execute where the data portal runs.
	/// </summary>
	[Serializable]
	public abstract class CommandBase
	{
		protected virtual void DataPortal_Execute() { throw new NotSupportedException("Execute is not supported."); }
	}

	namespace Core
	{
		public interface IBusinessObject
		{
			bool IsNew { get; }
			bool IsDeleted { get; }
			void MarkOld();
		}
	}

	namespace Validation
	{
		/// <summary>
		/// The property a rule checks, and the rule's reason when it fails.
		/// </summary>
		public class RuleArgs
		{
			public RuleArgs(string propertyName) { PropertyName = propertyName; }
			public string PropertyName { get; private set; }
			public string Description { get; set; }
		}
	}
}

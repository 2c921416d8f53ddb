/*
 * Maps two tables, a header table and a monitor table, to LINQ to SQL entity classes, and provides
 * static helpers that switch row records between completed and not completed. Every mapped setter
 * does nothing when the value is unchanged; otherwise it raises PropertyChanging before the write
 * and PropertyChanged after it, which is how a data context notices edits. The association setters
 * and the attach/detach callbacks keep both ends of the monitor-to-header and header-to-row links
 * pointing at each other. The Interop methods each open and dispose their own data context, and
 * SetComplete calls SetCompleteSame only after its own changes have been submitted.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data.Linq;
using System.Data.Linq.Mapping;

using System.Web;
using Newtonsoft.Json;

namespace KitchenMonitor
{
[System.Data.Linq.Mapping.Table(Name = "dbo.PIZ_KM_Testate")]
public class PIZ_KM_Testate : INotifyPropertyChanging, INotifyPropertyChanged
{
	/// <summary>
	/// A single shared instance with an empty property name is passed on every PropertyChanging, so
	/// no event args are allocated per change.
	/// </summary>
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private int _idComanda;
	
	private int _idSala;
	
	private int _idTavolo;
	
	private int _idCameriere;
	
	private int _idMonitor;
	
	private int _idStatoRiga;
	
	private string _Sala;
	
	private string _Tavolo;
	
	private System.Nullable<int> _Posizione;
	
	private System.DateTime _DataOraCreazione;
	
	private System.Nullable<System.DateTime> _DataOraAggiornamento;
	
	/// <summary>
	/// Holds the rows whose idTestata equals this header's ID.
	/// </summary>
	private EntitySet<PIZ_KM_Righe> _PIZ_KM_Righes;
	
	private EntityRef<PIZ_KM_Monitor> _PIZ_KM_Monitor;
	
	public event PropertyChangingEventHandler PropertyChanging;
	
	public event PropertyChangedEventHandler PropertyChanged;
	
	public PIZ_KM_Testate()
	{
		// The callbacks run when a row is added to or removed from the set, and they set or clear
		// that row's back reference to this header.
		this._PIZ_KM_Righes = new EntitySet<PIZ_KM_Righe>(new Action<PIZ_KM_Righe>(this.attach_PIZ_KM_Righes), new Action<PIZ_KM_Righe>(this.detach_PIZ_KM_Righes));
		this._PIZ_KM_Monitor = default(EntityRef<PIZ_KM_Monitor>);
	}
	
	/// <summary>
	/// The database generates the identity value, and AutoSync.OnInsert reads it back into ID after
	/// the insert is submitted.
	/// </summary>
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", AutoSync=AutoSync.OnInsert, DbType="Int NOT NULL IDENTITY", IsPrimaryKey=true, IsDbGenerated=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idComanda", DbType="Int NOT NULL")]
	public int idComanda
	{
		get
		{
			return this._idComanda;
		}
		set
		{
			if ((this._idComanda != value))
			{
				this.SendPropertyChanging();
				this._idComanda = value;
				this.SendPropertyChanged("idComanda");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idSala", DbType="Int NOT NULL")]
	public int idSala
	{
		get
		{
			return this._idSala;
		}
		set
		{
			if ((this._idSala != value))
			{
				this.SendPropertyChanging();
				this._idSala = value;
				this.SendPropertyChanged("idSala");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idTavolo", DbType="Int NOT NULL")]
	public int idTavolo
	{
		get
		{
			return this._idTavolo;
		}
		set
		{
			if ((this._idTavolo != value))
			{
				this.SendPropertyChanging();
				this._idTavolo = value;
				this.SendPropertyChanged("idTavolo");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idCameriere", DbType="Int NOT NULL")]
	public int idCameriere
	{
		get
		{
			return this._idCameriere;
		}
		set
		{
			if ((this._idCameriere != value))
			{
				this.SendPropertyChanging();
				this._idCameriere = value;
				this.SendPropertyChanged("idCameriere");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idMonitor", DbType="Int NOT NULL")]
	public int idMonitor
	{
		get
		{
			return this._idMonitor;
		}
		set
		{
			if ((this._idMonitor != value))
			{
				// Once the monitor reference has been loaded or assigned, the key can no longer be
				// set directly and this throws. Assign PIZ_KM_Monitor instead; that setter writes
				// _idMonitor itself and so bypasses this guard.
				if (this._PIZ_KM_Monitor.HasLoadedOrAssignedValue)
				{
					throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
				}
				this.SendPropertyChanging();
				this._idMonitor = value;
				this.SendPropertyChanged("idMonitor");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idStatoRiga", DbType="Int NOT NULL")]
	public int idStatoRiga
	{
		get
		{
			return this._idStatoRiga;
		}
		set
		{
			if ((this._idStatoRiga != value))
			{
				this.SendPropertyChanging();
				this._idStatoRiga = value;
				this.SendPropertyChanged("idStatoRiga");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Sala", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
	public string Sala
	{
		get
		{
			return this._Sala;
		}
		set
		{
			if ((this._Sala != value))
			{
				this.SendPropertyChanging();
				this._Sala = value;
				this.SendPropertyChanged("Sala");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Tavolo", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
	public string Tavolo
	{
		get
		{
			return this._Tavolo;
		}
		set
		{
			if ((this._Tavolo != value))
			{
				this.SendPropertyChanging();
				this._Tavolo = value;
				this.SendPropertyChanged("Tavolo");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Posizione", DbType="Int")]
	public System.Nullable<int> Posizione
	{
		get
		{
			return this._Posizione;
		}
		set
		{
			if ((this._Posizione != value))
			{
				this.SendPropertyChanging();
				this._Posizione = value;
				this.SendPropertyChanged("Posizione");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataOraCreazione", DbType="DateTime NOT NULL")]
	public System.DateTime DataOraCreazione
	{
		get
		{
			return this._DataOraCreazione;
		}
		set
		{
			if ((this._DataOraCreazione != value))
			{
				this.SendPropertyChanging();
				this._DataOraCreazione = value;
				this.SendPropertyChanged("DataOraCreazione");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataOraAggiornamento", DbType="DateTime")]
	public System.Nullable<System.DateTime> DataOraAggiornamento
	{
		get
		{
			return this._DataOraAggiornamento;
		}
		set
		{
			if ((this._DataOraAggiornamento != value))
			{
				this.SendPropertyChanging();
				this._DataOraAggiornamento = value;
				this.SendPropertyChanged("DataOraAggiornamento");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PIZ_KM_Testate_PIZ_KM_Righe", Storage="_PIZ_KM_Righes", ThisKey="ID", OtherKey="idTestata")]
	public EntitySet<PIZ_KM_Righe> PIZ_KM_Righes
	{
		get
		{
			return this._PIZ_KM_Righes;
		}
		set
		{
			this._PIZ_KM_Righes.Assign(value);
		}
	}
	
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PIZ_KM_Monitor_PIZ_KM_Testate", Storage="_PIZ_KM_Monitor", ThisKey="idMonitor", OtherKey="ID", IsForeignKey=true)]
	public PIZ_KM_Monitor PIZ_KM_Monitor
	{
		get
		{
			return this._PIZ_KM_Monitor.Entity;
		}
		set
		{
			PIZ_KM_Monitor previousValue = this._PIZ_KM_Monitor.Entity;
			// The setter also runs when the reference has never been loaded or assigned, so
			// assigning the same value (even null) to an untouched reference still marks it as
			// assigned.
			if (((previousValue != value) 
						|| (this._PIZ_KM_Monitor.HasLoadedOrAssignedValue == false)))
			{
				this.SendPropertyChanging();
				if ((previousValue != null))
				{
					// Entity is cleared before Remove because Remove fires the monitor's detach
					// callback, which assigns null back to this property. At that point
					// previousValue and value are both null and the reference counts as assigned,
					// so the nested call does nothing instead of recursing.
					this._PIZ_KM_Monitor.Entity = null;
					previousValue.PIZ_KM_Testates.Remove(this);
				}
				// Entity is set before Add for the same reason: the attach callback reassigns this
				// monitor, finds it already stored, and returns without repeating the work.
				this._PIZ_KM_Monitor.Entity = value;
				if ((value != null))
				{
					value.PIZ_KM_Testates.Add(this);
					// Keeps the foreign key column in step with the reference. For example,
					// assigning a monitor whose ID is 3 stores 3 in _idMonitor.
					this._idMonitor = value.ID;
				}
				else
				{
					// Clearing the reference resets the key to 0, not to a null value, because the
					// column is a non-nullable int.
					this._idMonitor = default(int);
				}
				this.SendPropertyChanged("PIZ_KM_Monitor");
			}
		}
	}
	
	/// <summary>
	/// Raised before each field write, so that a data context can note the entity's original state
	/// before it changes.
	/// </summary>
	protected virtual void SendPropertyChanging()
	{
		if ((this.PropertyChanging != null))
		{
			this.PropertyChanging(this, emptyChangingEventArgs);
		}
	}
	
	protected virtual void SendPropertyChanged(String propertyName)
	{
		if ((this.PropertyChanged != null))
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
	
	/// <summary>
	/// Called by the EntitySet when a row is added; pointing the row at this header keeps both
	/// sides of the association consistent.
	/// </summary>
	private void attach_PIZ_KM_Righes(PIZ_KM_Righe entity)
	{
		this.SendPropertyChanging();
		entity.PIZ_KM_Testate = this;
	}
	
	/// <summary>
	/// Called when a row is removed from the set; clearing the row's back reference detaches it
	/// from this header.
	/// </summary>
	private void detach_PIZ_KM_Righes(PIZ_KM_Righe entity)
	{
		this.SendPropertyChanging();
		entity.PIZ_KM_Testate = null;
	}
}

/// <summary>
/// Unlike the header table, ID here is not generated by the database, so the caller must set it
/// before inserting.
/// </summary>
[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PIZ_KM_Monitor")]
public class PIZ_KM_Monitor : INotifyPropertyChanging, INotifyPropertyChanged
{
	private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
	
	private int _ID;
	
	private string _Descrizione;
	
	private int _MaxSize;
	
	private EntitySet<PIZ_KM_Testate> _PIZ_KM_Testates;
	
	public event PropertyChangingEventHandler PropertyChanging;
	
	public event PropertyChangedEventHandler PropertyChanged;
	
	public PIZ_KM_Monitor()
	{
		// The callbacks keep each header's PIZ_KM_Monitor in step with membership in this set.
		this._PIZ_KM_Testates = new EntitySet<PIZ_KM_Testate>(new Action<PIZ_KM_Testate>(this.attach_PIZ_KM_Testates), new Action<PIZ_KM_Testate>(this.detach_PIZ_KM_Testates));
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_ID", DbType="Int NOT NULL", IsPrimaryKey=true)]
	public int ID
	{
		get
		{
			return this._ID;
		}
		set
		{
			if ((this._ID != value))
			{
				this.SendPropertyChanging();
				this._ID = value;
				this.SendPropertyChanged("ID");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Descrizione", DbType="NVarChar(255) NOT NULL", CanBeNull=false)]
	public string Descrizione
	{
		get
		{
			return this._Descrizione;
		}
		set
		{
			if ((this._Descrizione != value))
			{
				this.SendPropertyChanging();
				this._Descrizione = value;
				this.SendPropertyChanged("Descrizione");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_MaxSize", DbType="Int NOT NULL")]
	public int MaxSize
	{
		get
		{
			return this._MaxSize;
		}
		set
		{
			if ((this._MaxSize != value))
			{
				this.SendPropertyChanging();
				this._MaxSize = value;
				this.SendPropertyChanged("MaxSize");
			}
		}
	}
	
	[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PIZ_KM_Monitor_PIZ_KM_Testate", Storage="_PIZ_KM_Testates", ThisKey="ID", OtherKey="idMonitor")]
	public EntitySet<PIZ_KM_Testate> PIZ_KM_Testates
	{
		get
		{
			return this._PIZ_KM_Testates;
		}
		set
		{
			this._PIZ_KM_Testates.Assign(value);
		}
	}
	
	protected virtual void SendPropertyChanging()
	{
		if ((this.PropertyChanging != null))
		{
			this.PropertyChanging(this, emptyChangingEventArgs);
		}
	}
	
	protected virtual void SendPropertyChanged(String propertyName)
	{
		if ((this.PropertyChanged != null))
		{
			this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
		}
	}
	
	/// <summary>
	/// Setting the header's reference goes through its setter, which also updates that header's
	/// idMonitor key.
	/// </summary>
	private void attach_PIZ_KM_Testates(PIZ_KM_Testate entity)
	{
		this.SendPropertyChanging();
		entity.PIZ_KM_Monitor = this;
	}
	
	private void detach_PIZ_KM_Testates(PIZ_KM_Testate entity)
	{
		this.SendPropertyChanging();
		entity.PIZ_KM_Monitor = null;
	}
}

public static class Interop
{
	/// <summary>
	/// Single throws if no row, or more than one row, has this ID. The method returns the row's new
	/// completion state.
	/// </summary>
	public static bool SetComplete(int idRiga)
	{
		using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
		{
			var riga = db.PIZ_KM_Righes.Single(ci => ci.ID == idRiga);
	
			// Any value other than true takes the else branch, so the row ends up marked
			// completed.
			if (riga.RigaCompletata == true)
			{
				riga.RigaCompletata = false;
				riga.DataOraCompletamento = null;
				db.SubmitChanges();
				// This runs after the toggle has been saved, in a separate data context. If the
				// toggled row is itself modifiable, it matches the query again and receives the
				// same value, with a completion time a moment later.
				SetCompleteSame(riga.idTestata, riga.IndiceRiga, false);
			}
			else
			{
				riga.RigaCompletata = true;
				riga.DataOraCompletamento = DateTime.Now;
				db.SubmitChanges();
				SetCompleteSame(riga.idTestata, riga.IndiceRiga, true);
			}
			return riga.RigaCompletata;
		}
	}
	
	/// <summary>
	/// Gives every modifiable row that has the same header and the same row index the same
	/// completion state. The time is set when the state is true and cleared when it is false.
	/// </summary>
	public static void SetCompleteSame(int idTestata, int indiceRiga, bool Value)
	{
		using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
		{
			var righe = db.PIZ_KM_Righes.Where(ci => ci.isModificabile && ci.idTestata == idTestata && ci.IndiceRiga == indiceRiga);
	
	        foreach (PIZ_KM_Righe riga in righe)
	        {
				riga.RigaCompletata = Value;
				if (Value)
					riga.DataOraCompletamento = DateTime.Now;
				else
					riga.DataOraCompletamento = null;
				// SubmitChanges runs inside the loop, so each row is saved on its own. A failure
				// part-way through leaves the rows already processed saved.
				db.SubmitChanges();
	        }
		}
	}
	
	/// <summary>
	/// Marks completed every row that has the same dish as row IDMinRiga and whose header has
	/// idStatoRiga 2 and belongs to the given monitor.
	/// </summary>
	public static void SetAllComplete(int IDMinRiga, int idMonitor)
	{
	    using (DataClassesRistoPizzaDataContext db = new DataClassesRistoPizzaDataContext())
		{
			// SingleOrDefault returns null when no row has this ID, and reading idPietanza from
			// null then throws NullReferenceException.
			var pietanza = db.PIZ_KM_Righes.SingleOrDefault(ci => ci.ID == IDMinRiga).idPietanza;
			// The conditions on the header are reached through the PIZ_KM_Testate association, so
			// they are part of the same database query.
			var righe = db.PIZ_KM_Righes.Where(ci => ci.PIZ_KM_Testate.idStatoRiga == 2 && ci.idPietanza == pietanza && ci.PIZ_KM_Testate.idMonitor == idMonitor);
			
	        foreach (var riga in righe)
	        {
				// Only rows that are not yet completed get a new time, so rows already completed
				// keep their original completion time.
				if (riga.RigaCompletata == false)
				{
					riga.RigaCompletata = true;
					riga.DataOraCompletamento = DateTime.Now;
				}
	        }
			// A single SubmitChanges saves all the rows changed in the loop together.
			db.SubmitChanges();
		}
	}
}

}

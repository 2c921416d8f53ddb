#pragma warning disable 1591

namespace KitchenMonitor
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Collections.Generic;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="DD_E15_RISTOPIZZA")]
	public partial class DataClassesRistoPizzaDataContext : System.Data.Linq.DataContext
	{
		
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();

    #region Extensibility Method Definitions

    partial void OnCreated();
    #endregion
		
    public DataClassesRistoPizzaDataContext() : 
				base(global::System.Configuration.ConfigurationManager.ConnectionStrings["DD_ConnectionString"].ConnectionString, mappingSource)
		{
			OnCreated();
		}

    public DataClassesRistoPizzaDataContext(string connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

    public DataClassesRistoPizzaDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

    public DataClassesRistoPizzaDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

    public DataClassesRistoPizzaDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
			OnCreated();
		}

		public System.Data.Linq.Table<PIZ_KM_StatiRiga> PIZ_KM_StatiRigas
		{
			get
			{
				return this.GetTable<PIZ_KM_StatiRiga>();
			}
		}

		public System.Data.Linq.Table<tabUtenti> tabUtentis
		{
			get
			{
				return this.GetTable<tabUtenti>();
			}
		}

		public System.Data.Linq.Table<PIZ_KM_Righe> PIZ_KM_Righes
		{
			get
			{
				return this.GetTable<PIZ_KM_Righe>();
			}
		}

		public System.Data.Linq.Table<PIZ_KM_Testate> PIZ_KM_Testates
		{
			get
			{
				return this.GetTable<PIZ_KM_Testate>();
			}
		}

		public System.Data.Linq.Table<PIZ_KM_Monitor> PIZ_KM_Monitors
		{
			get
			{
				return this.GetTable<PIZ_KM_Monitor>();
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PIZ_KM_StatiRiga")]
	public partial class PIZ_KM_StatiRiga : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _IdStatoRiga;

		private string _Descrizione;

		#region Extensibility Method Definitions

    partial void OnCreated();

    partial void OnIdStatoRigaChanging(int value);

    partial void OnIdStatoRigaChanged();

    partial void OnDescrizioneChanging(string value);

    partial void OnDescrizioneChanged();
    #endregion

		public PIZ_KM_StatiRiga()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IdStatoRiga", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int IdStatoRiga
		{
			get
			{
				return this._IdStatoRiga;
			}
			set
			{
				if ((this._IdStatoRiga != value))
				{
					this.OnIdStatoRigaChanging(value);
					this.SendPropertyChanging();
					this._IdStatoRiga = value;
					this.SendPropertyChanged("IdStatoRiga");
					this.OnIdStatoRigaChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Descrizione", DbType="NVarChar(50) NOT NULL", CanBeNull=false)]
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
					this.OnDescrizioneChanging(value);
					this.SendPropertyChanging();
					this._Descrizione = value;
					this.SendPropertyChanged("Descrizione");
					this.OnDescrizioneChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.tabUtenti")]
	public partial class tabUtenti : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _IDUtente;

		private string _Nome;

		private string _Pwd;

		private System.Nullable<int> _Gruppo;

		private string _NomeGruppo;

		private string _NomeCompleto;

		private string _Fax;

		private string _eMail;

		private string _UtenteUltimoAccesso;

		private System.Nullable<System.DateTime> _DataAgg;

		private System.Nullable<bool> _isWeb;

    #region Extensibility Method Definitions

    partial void OnCreated();

    partial void OnIDUtenteChanging(int value);

    partial void OnIDUtenteChanged();

    partial void OnNomeChanging(string value);

    partial void OnNomeChanged();

    partial void OnPwdChanging(string value);

    partial void OnPwdChanged();

    partial void OnGruppoChanging(int? value);

    partial void OnGruppoChanged();

    partial void OnNomeGruppoChanging(string value);

    partial void OnNomeGruppoChanged();

    partial void OnNomeCompletoChanging(string value);

    partial void OnNomeCompletoChanged();

    partial void OnFaxChanging(string value);

    partial void OnFaxChanged();

    partial void OneMailChanging(string value);

    partial void OneMailChanged();

    partial void OnUtenteUltimoAccessoChanging(string value);

    partial void OnUtenteUltimoAccessoChanged();

    partial void OnDataAggChanging(System.Nullable<System.DateTime> value);

    partial void OnDataAggChanged();

    partial void OnisWebChanging(System.Nullable<bool> value);

    partial void OnisWebChanged();
    #endregion

		public tabUtenti()
		{
			OnCreated();
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IDUtente", DbType="Int NOT NULL", IsPrimaryKey=true)]
		public int IDUtente
		{
			get
			{
				return this._IDUtente;
			}
			set
			{
				if ((this._IDUtente != value))
				{
					this.OnIDUtenteChanging(value);
					this.SendPropertyChanging();
					this._IDUtente = value;
					this.SendPropertyChanged("IDUtente");
					this.OnIDUtenteChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Nome", DbType="NVarChar(100)")]
		public string Nome
		{
			get
			{
				return this._Nome;
			}
			set
			{
				if ((this._Nome != value))
				{
					this.OnNomeChanging(value);
					this.SendPropertyChanging();
					this._Nome = value;
					this.SendPropertyChanged("Nome");
					this.OnNomeChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Pwd", DbType="NVarChar(100)")]
		public string Pwd
		{
			get
			{
				return this._Pwd;
			}
			set
			{
				if ((this._Pwd != value))
				{
					this.OnPwdChanging(value);
					this.SendPropertyChanging();
					this._Pwd = value;
					this.SendPropertyChanged("Pwd");
					this.OnPwdChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Gruppo", DbType="Int")]
		public System.Nullable<int> Gruppo
		{
			get
			{
				return this._Gruppo;
			}
			set
			{
				if ((this._Gruppo != value))
				{
					this.OnGruppoChanging(value);
					this.SendPropertyChanging();
					this._Gruppo = value;
					this.SendPropertyChanged("Gruppo");
					this.OnGruppoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NomeGruppo", DbType="NVarChar(100)")]
		public string NomeGruppo
		{
			get
			{
				return this._NomeGruppo;
			}
			set
			{
				if ((this._NomeGruppo != value))
				{
					this.OnNomeGruppoChanging(value);
					this.SendPropertyChanging();
					this._NomeGruppo = value;
					this.SendPropertyChanged("NomeGruppo");
					this.OnNomeGruppoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_NomeCompleto", DbType="NVarChar(400)")]
		public string NomeCompleto
		{
			get
			{
				return this._NomeCompleto;
			}
			set
			{
				if ((this._NomeCompleto != value))
				{
					this.OnNomeCompletoChanging(value);
					this.SendPropertyChanging();
					this._NomeCompleto = value;
					this.SendPropertyChanged("NomeCompleto");
					this.OnNomeCompletoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Fax", DbType="NVarChar(100)")]
		public string Fax
		{
			get
			{
				return this._Fax;
			}
			set
			{
				if ((this._Fax != value))
				{
					this.OnFaxChanging(value);
					this.SendPropertyChanging();
					this._Fax = value;
					this.SendPropertyChanged("Fax");
					this.OnFaxChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_eMail", DbType="NVarChar(100)")]
		public string eMail
		{
			get
			{
				return this._eMail;
			}
			set
			{
				if ((this._eMail != value))
				{
					this.OneMailChanging(value);
					this.SendPropertyChanging();
					this._eMail = value;
					this.SendPropertyChanged("eMail");
					this.OneMailChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_UtenteUltimoAccesso", DbType="NVarChar(255)")]
		public string UtenteUltimoAccesso
		{
			get
			{
				return this._UtenteUltimoAccesso;
			}
			set
			{
				if ((this._UtenteUltimoAccesso != value))
				{
					this.OnUtenteUltimoAccessoChanging(value);
					this.SendPropertyChanging();
					this._UtenteUltimoAccesso = value;
					this.SendPropertyChanged("UtenteUltimoAccesso");
					this.OnUtenteUltimoAccessoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataAgg", DbType="DateTime")]
		public System.Nullable<System.DateTime> DataAgg
		{
			get
			{
				return this._DataAgg;
			}
			set
			{
				if ((this._DataAgg != value))
				{
					this.OnDataAggChanging(value);
					this.SendPropertyChanging();
					this._DataAgg = value;
					this.SendPropertyChanged("DataAgg");
					this.OnDataAggChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isWeb", DbType="Bit")]
		public System.Nullable<bool> isWeb
		{
			get
			{
				return this._isWeb;
			}
			set
			{
				if ((this._isWeb != value))
				{
					this.OnisWebChanging(value);
					this.SendPropertyChanging();
					this._isWeb = value;
					this.SendPropertyChanged("isWeb");
					this.OnisWebChanged();
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.PIZ_KM_Righe")]
	public partial class PIZ_KM_Righe : INotifyPropertyChanging, INotifyPropertyChanged
	{
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		private int _ID;

		private int _idTestata;

		private int _idCameriere;

		private int _IndiceTurno;

		private int _IndiceRiga;

		private int _idPietanza;

		private string _DescrizioneRiga;

		private double _Quantita;

		private System.DateTime _DataOraInserimento;

		private System.Nullable<System.DateTime> _DataOraCompletamento;

		private bool _RigaCompletata;

		private bool _isModificabile;

		private EntityRef<PIZ_KM_Testate> _PIZ_KM_Testate;

    #region Extensibility Method Definitions

    partial void OnCreated();

    partial void OnIDChanging(int value);

    partial void OnIDChanged();

    partial void OnidTestataChanging(int value);

    partial void OnidTestataChanged();

    partial void OnidCameriereChanging(int value);

    partial void OnidCameriereChanged();

    partial void OnIndiceTurnoChanging(int value);

    partial void OnIndiceTurnoChanged();

    partial void OnIndiceRigaChanging(int value);

    partial void OnIndiceRigaChanged();

    partial void OnidPietanzaChanging(int value);

    partial void OnidPietanzaChanged();

    partial void OnDescrizioneRigaChanging(string value);

    partial void OnDescrizioneRigaChanged();

    partial void OnQuantitaChanging(double value);

    partial void OnQuantitaChanged();

    partial void OnDataOraInserimentoChanging(System.DateTime value);

    partial void OnDataOraInserimentoChanged();

    partial void OnDataOraCompletamentoChanging(System.Nullable<System.DateTime> value);

    partial void OnDataOraCompletamentoChanged();

    partial void OnRigaCompletataChanging(bool value);

    partial void OnRigaCompletataChanged();

    partial void OnisModificabileChanging(bool value);

    partial void OnisModificabileChanged();
    #endregion

		public PIZ_KM_Righe()
		{
			this._PIZ_KM_Testate = default(EntityRef<PIZ_KM_Testate>);
			OnCreated();
		}
		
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
					this.OnIDChanging(value);
					this.SendPropertyChanging();
					this._ID = value;
					this.SendPropertyChanged("ID");
					this.OnIDChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idTestata", DbType="Int NOT NULL")]
		public int idTestata
		{
			get
			{
				return this._idTestata;
			}
			set
			{
				if ((this._idTestata != value))
				{
					if (this._PIZ_KM_Testate.HasLoadedOrAssignedValue)
					{
						throw new System.Data.Linq.ForeignKeyReferenceAlreadyHasValueException();
					}
					this.OnidTestataChanging(value);
					this.SendPropertyChanging();
					this._idTestata = value;
					this.SendPropertyChanged("idTestata");
					this.OnidTestataChanged();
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
					this.OnidCameriereChanging(value);
					this.SendPropertyChanging();
					this._idCameriere = value;
					this.SendPropertyChanged("idCameriere");
					this.OnidCameriereChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IndiceTurno", DbType="Int NOT NULL")]
		public int IndiceTurno
		{
			get
			{
				return this._IndiceTurno;
			}
			set
			{
				if ((this._IndiceTurno != value))
				{
					this.OnIndiceTurnoChanging(value);
					this.SendPropertyChanging();
					this._IndiceTurno = value;
					this.SendPropertyChanged("IndiceTurno");
					this.OnIndiceTurnoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_IndiceRiga", DbType="Int NOT NULL")]
		public int IndiceRiga
		{
			get
			{
				return this._IndiceRiga;
			}
			set
			{
				if ((this._IndiceRiga != value))
				{
					this.OnIndiceRigaChanging(value);
					this.SendPropertyChanging();
					this._IndiceRiga = value;
					this.SendPropertyChanged("IndiceRiga");
					this.OnIndiceRigaChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_idPietanza", DbType="Int NOT NULL")]
		public int idPietanza
		{
			get
			{
				return this._idPietanza;
			}
			set
			{
				if ((this._idPietanza != value))
				{
					this.OnidPietanzaChanging(value);
					this.SendPropertyChanging();
					this._idPietanza = value;
					this.SendPropertyChanged("idPietanza");
					this.OnidPietanzaChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DescrizioneRiga", DbType="NVarChar(MAX) NOT NULL", CanBeNull=false)]
		public string DescrizioneRiga
		{
			get
			{
				return this._DescrizioneRiga;
			}
			set
			{
				if ((this._DescrizioneRiga != value))
				{
					this.OnDescrizioneRigaChanging(value);
					this.SendPropertyChanging();
					this._DescrizioneRiga = value;
					this.SendPropertyChanged("DescrizioneRiga");
					this.OnDescrizioneRigaChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_Quantita", DbType="Float NOT NULL")]
		public double Quantita
		{
			get
			{
				return this._Quantita;
			}
			set
			{
				if ((this._Quantita != value))
				{
					this.OnQuantitaChanging(value);
					this.SendPropertyChanging();
					this._Quantita = value;
					this.SendPropertyChanged("Quantita");
					this.OnQuantitaChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataOraInserimento", DbType="DateTime NOT NULL")]
		public System.DateTime DataOraInserimento
		{
			get
			{
				return this._DataOraInserimento;
			}
			set
			{
				if ((this._DataOraInserimento != value))
				{
					this.OnDataOraInserimentoChanging(value);
					this.SendPropertyChanging();
					this._DataOraInserimento = value;
					this.SendPropertyChanged("DataOraInserimento");
					this.OnDataOraInserimentoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_DataOraCompletamento", DbType="DateTime")]
		public System.Nullable<System.DateTime> DataOraCompletamento
		{
			get
			{
				return this._DataOraCompletamento;
			}
			set
			{
				if ((this._DataOraCompletamento != value))
				{
					this.OnDataOraCompletamentoChanging(value);
					this.SendPropertyChanging();
					this._DataOraCompletamento = value;
					this.SendPropertyChanged("DataOraCompletamento");
					this.OnDataOraCompletamentoChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_RigaCompletata", DbType="Bit NOT NULL")]
		public bool RigaCompletata
		{
			get
			{
				return this._RigaCompletata;
			}
			set
			{
				if ((this._RigaCompletata != value))
				{
					this.OnRigaCompletataChanging(value);
					this.SendPropertyChanging();
					this._RigaCompletata = value;
					this.SendPropertyChanged("RigaCompletata");
					this.OnRigaCompletataChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_isModificabile", DbType="Bit NOT NULL")]
		public bool isModificabile
		{
			get
			{
				return this._isModificabile;
			}
			set
			{
				if ((this._isModificabile != value))
				{
					this.OnisModificabileChanging(value);
					this.SendPropertyChanging();
					this._isModificabile = value;
					this.SendPropertyChanged("isModificabile");
					this.OnisModificabileChanged();
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.AssociationAttribute(Name="PIZ_KM_Testate_PIZ_KM_Righe", Storage="_PIZ_KM_Testate", ThisKey="idTestata", OtherKey="ID", IsForeignKey=true)]
		public PIZ_KM_Testate PIZ_KM_Testate
		{
			get
			{
				return this._PIZ_KM_Testate.Entity;
			}
			set
			{
				PIZ_KM_Testate previousValue = this._PIZ_KM_Testate.Entity;
				if (((previousValue != value) 
							|| (this._PIZ_KM_Testate.HasLoadedOrAssignedValue == false)))
				{
					this.SendPropertyChanging();
					if ((previousValue != null))
					{
						this._PIZ_KM_Testate.Entity = null;
						previousValue.PIZ_KM_Righes.Remove(this);
					}
					this._PIZ_KM_Testate.Entity = value;
					if ((value != null))
					{
						value.PIZ_KM_Righes.Add(this);
						this._idTestata = value.ID;
					}
					else
					{
						this._idTestata = default(int);
					}
					this.SendPropertyChanged("PIZ_KM_Testate");
				}
			}
		}

		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;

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
	}
}
#pragma warning restore 1591

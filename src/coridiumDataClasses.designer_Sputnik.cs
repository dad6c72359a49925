/*
 * Maps a SQL Server database named coridium to .NET objects through LINQ to SQL. The data context
 * opens the connection and exposes the dbo.GPGGA table as a queryable collection of GPGGA rows.
 * Each GPGGA object holds one row in private fields. Its setters raise PropertyChanging before and
 * PropertyChanged after each real change, so the context can track edits and write them back on
 * SubmitChanges. Every column is nullable except systemTime, the primary key.
 */
namespace Sputnik
{
	using System.Data.Linq;
	using System.Data.Linq.Mapping;
	using System.Data;
	using System.Linq.Expressions;
	using System.ComponentModel;
	using System;

	[global::System.Data.Linq.Mapping.DatabaseAttribute(Name="coridium")]
	public class coridiumDataClassesDataContext : System.Data.Linq.DataContext
	{
		
		/// <summary>
		/// Built once from the mapping attributes in this file and shared by every context
		/// instance, so the metadata is read a single time rather than per context.
		/// </summary>
		private static System.Data.Linq.Mapping.MappingSource mappingSource = new AttributeMappingSource();
		
		/// <summary>
		/// Takes the connection string named coridiumConnectionString from the application
		/// settings.
		/// </summary>
		public coridiumDataClassesDataContext() : 
				base(global::Sputnik.Properties.Settings.Default.coridiumConnectionString, mappingSource)
		{
		}

		public coridiumDataClassesDataContext(string connection) : 
				base(connection, mappingSource)
		{
		}

		public coridiumDataClassesDataContext(System.Data.IDbConnection connection) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// These two overloads let a caller supply another mapping source, such as an XML mapping,
		/// in place of the attribute one.
		/// </summary>
		public coridiumDataClassesDataContext(string connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		public coridiumDataClassesDataContext(System.Data.IDbConnection connection, System.Data.Linq.Mapping.MappingSource mappingSource) : 
				base(connection, mappingSource)
		{
		}

		/// <summary>
		/// Each access returns the context's table object, on which LINQ queries are turned into
		/// SQL. New rows are queued with InsertOnSubmit and written on SubmitChanges.
		/// </summary>
		public System.Data.Linq.Table<GPGGA> GPGGAs
		{
			get
			{
				return this.GetTable<GPGGA>();
			}
		}
	}

	[global::System.Data.Linq.Mapping.TableAttribute(Name="dbo.GPGGA")]
	public class GPGGA : INotifyPropertyChanging, INotifyPropertyChanged
	{
		
		/// <summary>
		/// A single shared instance with an empty property name, so a PropertyChanging handler
		/// cannot learn which property is about to change.
		/// </summary>
		private static PropertyChangingEventArgs emptyChangingEventArgs = new PropertyChangingEventArgs(String.Empty);
		
		/// <summary>
		/// These fields are the Storage targets named in the column attributes. When LINQ to SQL
		/// loads a row it writes them directly and skips the setters, so no change events fire for
		/// loaded values.
		/// </summary>
		private System.Nullable<System.DateTime> _time;
		
		private System.Nullable<bool> _fix;
		
		private System.Nullable<int> _satelites;
		
		private System.Nullable<int> _heading;
		
		private System.Nullable<int> _encoderCounts;
		
		private System.Nullable<long> _totalEncoderCounts;
		
		private System.Nullable<int> _pointCount;
		
		private System.Nullable<int> _desiredHeading;
		
		private System.Nullable<int> _distance;
		
		private System.Nullable<int> _crossTrackError;
		
		private System.Nullable<bool> _turnDirection;
		
		private System.Nullable<int> _latitudeAsInt;
		
		private System.Nullable<int> _longitudeAsInt;
		
		private string _latitude;
		
		private string _longitude;
		
		private System.Nullable<double> _altitude;
		
		private System.DateTime _systemTime;

		public GPGGA()
		{
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_time", DbType="DateTime")]
		public System.Nullable<System.DateTime> time
		{
			get
			{
				return this._time;
			}
			set
			{
				// The lifted != on nullables treats null and null as equal and null and a value as
				// unequal. For example, setting null over null raises nothing, while setting a
				// date over null raises both events. Assigning the current value therefore never
				// marks the row as changed.
				if ((this._time != value))
				{
					// Changing must fire before the field is written so that a tracking context
					// can keep the old value for its update.
					this.SendPropertyChanging();
					this._time = value;
					this.SendPropertyChanged("time");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_fix", DbType="Bit")]
		public System.Nullable<bool> fix
		{
			get
			{
				return this._fix;
			}
			set
			{
				if ((this._fix != value))
				{
					this.SendPropertyChanging();
					this._fix = value;
					this.SendPropertyChanged("fix");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_satelites", DbType="Int")]
		public System.Nullable<int> satelites
		{
			get
			{
				return this._satelites;
			}
			set
			{
				if ((this._satelites != value))
				{
					this.SendPropertyChanging();
					this._satelites = value;
					this.SendPropertyChanged("satelites");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_heading", DbType="Int")]
		public System.Nullable<int> heading
		{
			get
			{
				return this._heading;
			}
			set
			{
				if ((this._heading != value))
				{
					this.SendPropertyChanging();
					this._heading = value;
					this.SendPropertyChanged("heading");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_encoderCounts", DbType="Int")]
		public System.Nullable<int> encoderCounts
		{
			get
			{
				return this._encoderCounts;
			}
			set
			{
				if ((this._encoderCounts != value))
				{
					this.SendPropertyChanging();
					this._encoderCounts = value;
					this.SendPropertyChanged("encoderCounts");
				}
			}
		}
		
		/// <summary>
		/// BigInt maps to a 64-bit long, unlike the other Int columns, which map to int.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_totalEncoderCounts", DbType="BigInt")]
		public System.Nullable<long> totalEncoderCounts
		{
			get
			{
				return this._totalEncoderCounts;
			}
			set
			{
				if ((this._totalEncoderCounts != value))
				{
					this.SendPropertyChanging();
					this._totalEncoderCounts = value;
					this.SendPropertyChanged("totalEncoderCounts");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_pointCount", DbType="Int")]
		public System.Nullable<int> pointCount
		{
			get
			{
				return this._pointCount;
			}
			set
			{
				if ((this._pointCount != value))
				{
					this.SendPropertyChanging();
					this._pointCount = value;
					this.SendPropertyChanged("pointCount");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_desiredHeading", DbType="Int")]
		public System.Nullable<int> desiredHeading
		{
			get
			{
				return this._desiredHeading;
			}
			set
			{
				if ((this._desiredHeading != value))
				{
					this.SendPropertyChanging();
					this._desiredHeading = value;
					this.SendPropertyChanged("desiredHeading");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_distance", DbType="Int")]
		public System.Nullable<int> distance
		{
			get
			{
				return this._distance;
			}
			set
			{
				if ((this._distance != value))
				{
					this.SendPropertyChanging();
					this._distance = value;
					this.SendPropertyChanged("distance");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_crossTrackError", DbType="Int")]
		public System.Nullable<int> crossTrackError
		{
			get
			{
				return this._crossTrackError;
			}
			set
			{
				if ((this._crossTrackError != value))
				{
					this.SendPropertyChanging();
					this._crossTrackError = value;
					this.SendPropertyChanged("crossTrackError");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_turnDirection", DbType="Bit")]
		public System.Nullable<bool> turnDirection
		{
			get
			{
				return this._turnDirection;
			}
			set
			{
				if ((this._turnDirection != value))
				{
					this.SendPropertyChanging();
					this._turnDirection = value;
					this.SendPropertyChanged("turnDirection");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_latitudeAsInt", DbType="Int")]
		public System.Nullable<int> latitudeAsInt
		{
			get
			{
				return this._latitudeAsInt;
			}
			set
			{
				if ((this._latitudeAsInt != value))
				{
					this.SendPropertyChanging();
					this._latitudeAsInt = value;
					this.SendPropertyChanged("latitudeAsInt");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_longitudeAsInt", DbType="Int")]
		public System.Nullable<int> longitudeAsInt
		{
			get
			{
				return this._longitudeAsInt;
			}
			set
			{
				if ((this._longitudeAsInt != value))
				{
					this.SendPropertyChanging();
					this._longitudeAsInt = value;
					this.SendPropertyChanged("longitudeAsInt");
				}
			}
		}
		
		/// <summary>
		/// The column holds at most 10 characters, and this class does not check the length. A
		/// longer string is only rejected by the database on submit.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_latitude", DbType="VarChar(10)")]
		public string latitude
		{
			get
			{
				return this._latitude;
			}
			set
			{
				// For strings, != compares contents, so an equal but separate string instance
				// raises no events.
				if ((this._latitude != value))
				{
					this.SendPropertyChanging();
					this._latitude = value;
					this.SendPropertyChanged("latitude");
				}
			}
		}
		
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_longitude", DbType="VarChar(10)")]
		public string longitude
		{
			get
			{
				return this._longitude;
			}
			set
			{
				if ((this._longitude != value))
				{
					this.SendPropertyChanging();
					this._longitude = value;
					this.SendPropertyChanged("longitude");
				}
			}
		}
		
		/// <summary>
		/// SQL Float is a double-precision value, so it maps to double.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_altitude", DbType="Float")]
		public System.Nullable<double> altitude
		{
			get
			{
				return this._altitude;
			}
			set
			{
				if ((this._altitude != value))
				{
					this.SendPropertyChanging();
					this._altitude = value;
					this.SendPropertyChanged("altitude");
				}
			}
		}
		
		/// <summary>
		/// This is the only key and the only non-nullable column. Within one context, rows with the
		/// same systemTime resolve to the same object, and inserting a duplicate fails at submit.
		/// The default DateTime.MinValue lies before year 1753, the earliest value SQL DateTime
		/// accepts, so it must be set before inserting.
		/// </summary>
		[global::System.Data.Linq.Mapping.ColumnAttribute(Storage="_systemTime", DbType="DateTime NOT NULL", IsPrimaryKey=true)]
		public System.DateTime systemTime
		{
			get
			{
				return this._systemTime;
			}
			set
			{
				if ((this._systemTime != value))
				{
					this.SendPropertyChanging();
					this._systemTime = value;
					this.SendPropertyChanged("systemTime");
				}
			}
		}
		
		public event PropertyChangingEventHandler PropertyChanging;
		
		public event PropertyChangedEventHandler PropertyChanged;
		
		/// <summary>
		/// The null check skips raising the event when nothing has subscribed, for example when the
		/// object is not attached to a context.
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
				// A new args object is created on each call so that it carries the name of the
				// property that changed. This is unlike the shared empty args used for
				// PropertyChanging.
				this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
			}
		}
	}
}
#pragma warning restore 1591

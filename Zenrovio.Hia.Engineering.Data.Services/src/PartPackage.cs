/*
 * Loads a part package and its parts from the engineering data service, and lazily builds its
 * measurement sets for a chosen model revision. The ID/Name constructor reads the main part, fills
 * in the name and description when Name is empty, then collects the associated parts other than
 * the main part. Measurement sets require a model revision first, and are cached until the
 * revision is replaced by null or by one with a different ID. PartPackages keeps a list and an ID
 * dictionary in step through its own Add.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Data;

using Zenrovio.Hia.Engineering;


namespace Zenrovio.Hia.Engineering.Data.Services
{
  public class PartPackage : Item
  {
    #region * member variables *

    /// <summary>
    /// Stays empty unless the constructor finds this package's row during the name lookup.
    /// </summary>
    string m_description = string.Empty;

    ModelRevision m_revision = null;
    DSPart m_mainPart = null;
    DSParts m_assocParts = null;
    MeasurementSets m_measurementSets = null;

    Dictionary<int, MeasurementUnit> m_MeasurementUnits = null;
    Dictionary<int, MeasurementType> m_MeasurementTypes = null;

    #endregion

    #region * constructors *

    public PartPackage()
    {
    }

    /// <summary>
    /// Each reader is closed as soon as its query is consumed; on any failure the open reader is
    /// closed before the exception is rethrown.
    /// </summary>
    public PartPackage(int ID, string Name)
      : base(ID, Name)
    {
      IDataReader dr = null;


      // get the factory IEngineeringDataServices
      EngineeringDataFactory factory = new EngineeringDataFactory();
      IEngineeringDataServices dataService = (IEngineeringDataServices)factory.Create("IEngineeringDataServices");

      try
      {
        dr = dataService.GetMainPartForPartPackage(ID);
        // Only the first row is used: columns 0 and 1 give the part ID and name, and columns 2 and
        // 3 give the part type ID and name.
        if (dr.Read())
        {
          DSPartType partType = new DSPartType(Convert.ToInt32(dr[2], CultureInfo.InvariantCulture), dr[3].ToString());
          m_mainPart = new DSPart(Convert.ToInt32(dr[0], CultureInfo.InvariantCulture), dr[1].ToString(), partType);
        }
        dr.Close();
        dr = null;
        
        // Runs only when a main part exists and the caller passed an empty name; it scans packages
        // containing the main part for the row whose ID equals this one, and leaves name and
        // description unchanged if none matches.
        if (m_mainPart != null && Name == string.Empty)
        {
          dr = dataService.GetPartPackagesByPart(m_mainPart.ID);

          while (dr.Read())
          {
            if (Convert.ToInt32(dr[0], CultureInfo.InvariantCulture) == ID)
            {
              this.Name = dr[1].ToString();
              m_description = dr[2].ToString();
              break;
            }
          }

          dr.Close();
          dr = null;
        }

        m_assocParts = new DSParts();
        dr = dataService.GetAssociatedPartsForPartPackage(ID);
        while (dr.Read())
        {
          DSPartType partType = new DSPartType(Convert.ToInt32(dr[2], CultureInfo.InvariantCulture), dr[3].ToString());
          DSPart p = new DSPart(Convert.ToInt32(dr[0], CultureInfo.InvariantCulture), dr[1].ToString(), partType);

          // When no main part was found, nothing is added and AssociatedParts stays empty;
          // otherwise any row with the main part's ID is skipped, so that part appears only as
          // MainPart.
          if (m_mainPart != null)
          {
            if (p.ID != m_mainPart.ID)
            {
              m_assocParts.Add(p);
            }
          }
        }
        dr.Close();
        dr = null;
      }
      catch (Exception)
      {
        if (dr != null) { dr.Close(); }
        throw;
      }
    }

    #endregion

    #region * public properties *

    public string Description { get { return m_description; } }

    public ModelRevision ModelRevision
    {
      get { return m_revision; }
      set
      {
        // The cache is cleared when the old or new revision is null or the IDs differ; replacing
        // revision 5 with another object whose ID is 5 keeps the cached sets.
        if (m_revision == null || value == null || m_revision.ID != value.ID) { m_measurementSets = null; }
        m_revision = value;
      }
    }

    public DSPart MainPart { get { return m_mainPart; } }

    public DSParts AssociatedParts { get { return m_assocParts; } }

    /// <summary>
    /// Throws if no revision is set. Type and unit lookups load once per object and survive
    /// revision changes; only the sets are reloaded after the cache is cleared.
    /// </summary>
    public MeasurementSets MeasurementSets
    {
      get
      {
        IDataReader dr = null;
        MeasurementUnit u = null;
        MeasurementType t = null;
        Measurement m = null;
        MeasurementSet ms = null;
        IEngineeringDataServices dataService = null;

        if (m_revision == null)
        {
          throw new EngineeringException("ModelRevision can't be null");
        }

        // get the factory IEngineeringDataServices
        EngineeringDataFactory factory = new EngineeringDataFactory();
        dataService =  (IEngineeringDataServices)factory.Create("IEngineeringDataServices");

        try
        {
          // this is for performance, only doing it once per object.  
          if (m_MeasurementTypes == null)
          {
            m_MeasurementTypes = new Dictionary<int, MeasurementType>();
            dr = dataService.GetMeasurementTypes();
  
            while (dr.Read())
            {
              t = new MeasurementType(Convert.ToInt32(dr[0], CultureInfo.InvariantCulture), dr[1].ToString());
              m_MeasurementTypes.Add(t.ID, t);
            }
            dr.Close();
            dr = null;
          }
          
          if (m_MeasurementUnits == null)
          {
            m_MeasurementUnits = new Dictionary<int, MeasurementUnit>();
            dr = dataService.GetMeasurementUnits();

            while (dr.Read())
            {
              u = new MeasurementUnit(dr.GetInt32(0), dr[1].ToString());
              m_MeasurementUnits.Add(u.ID, u);
            }
            dr.Close();
            dr = null;
          }

          // this is for performance, only doing it once per object.  
          if (m_measurementSets == null)
          {
            m_measurementSets = new MeasurementSets();
            
            // Get the MeasurementSets associated with this part package
            dr = dataService.GetMeasurementSetsForPartPackage(ID, m_revision.ID);

            while (dr.Read())
            {
              // Columns 2 and 3 hold type and unit IDs; an ID missing from the lookups raises
              // KeyNotFoundException, which the catch rethrows after closing the reader.
              t = m_MeasurementTypes[dr.GetInt32(2)];
              u = m_MeasurementUnits[dr.GetInt32(3)];
              ms = new MeasurementSet(Convert.ToInt32(dr[0], CultureInfo.InvariantCulture), dr[1].ToString(), t, u);
              m_measurementSets.Add(ms);
            }
            dr.Close();
            dr = null;

            // add the actual measurements.
            foreach (MeasurementSet s in m_measurementSets)
            {
              dr = dataService.GetMeasurementsForMeasurementSet(s.ID);
              
              while (dr.Read())
              {
                m = new Measurement(Convert.ToInt32(dr[0], CultureInfo.InvariantCulture), dr.GetDouble(2));
                s.Measurements.Add(m);
              }
              dr.Close();
              dr = null;
            } 
          }
        }
        catch (Exception)
        {
          if (dr != null) { dr.Close(); }
          throw;
        }
        return m_measurementSets;
      }
    }

    #endregion

    #region * member methods *

      /// <summary>
      /// Unlike the property setter, this rejects null, then clears the cache when there was no
      /// previous revision or its ID differs.
      /// </summary>
      internal void SetModelRevision(ModelRevision modelRevision)
      {
        if (modelRevision == null)
        {
          throw new EngineeringException("ModelRevision can't be null");
        }
        if (m_revision != null)
        {
          if (m_revision.ID != modelRevision.ID)
          {
            m_measurementSets = null;
          }
        }
        else
        {
          m_measurementSets = null;
        }
        m_revision = modelRevision;
      }

      #endregion

  }

  /// <summary>
  /// Lookups use the dictionary, so packages must be added through this Add; because it hides
  /// rather than overrides, Add called through a List&lt;PartPackage&gt; reference, Insert or
  /// AddRange skip the dictionary.
  /// </summary>
  public class PartPackages : List<PartPackage>
  {
    #region * member variables *
    private Dictionary<int, PartPackage> m_packages = new Dictionary<int, PartPackage>();
    #endregion

    #region * constructors *

    public PartPackages() { }

    #endregion

    #region * member methods *

    /// <summary>
    /// new method to wrap the List Add method && maintain the internal dictionary.  
    /// Call on this so that the key dictionary is maintained.  
    /// </summary>
    /// <param name="package"></param>
    public new void Add(PartPackage package)
    {
      base.Add(package);
      // A duplicate ID makes the dictionary throw ArgumentException.
      m_packages.Add(package.ID, package);
    }
    
    /// <summary>
    /// Throws EngineeringException for an unknown ID or a null stored entry instead of returning
    /// null.
    /// </summary>
    public PartPackage GetByKey(int ID)
    {
      if (!m_packages.ContainsKey(ID) || m_packages[ID] == null) { throw (new EngineeringException("ID not found")); }

      return m_packages[ID]; 
    }
    
    public bool ContainsKey(int ID) { return m_packages.ContainsKey(ID); }

    #endregion
  }
}

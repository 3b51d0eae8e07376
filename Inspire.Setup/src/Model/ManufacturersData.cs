/*
 * Builds the manufacturer list at construction from the Manufacturer elements in
 * Manufacturers.config in the working directory, one entry per element. When the program arguments
 * carry a manufacturer override, the list shrinks to a single entry: the first loaded one, renamed
 * to the override, with its slides and skin adjusted.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Inspire.InstallProcess;

namespace Inspire.Setup.Model
{
  public class ManufacturersData
  {
    private const string MANUFACTURER = "Manufacturer";
    private const string NAME = "Name";
    private const string SLIDES = "Slides";
    private const string SKIN = "Skin";
    private const string TARGET_AUDIENCE = "TargetAudience";

    public List<Manufacturer> Manufacturers { get; set; }

    public ManufacturersData()
    {
      Init();
    }

    private void Init()
    {
      Manufacturers = new List<Manufacturer>();

      string manufacturerOverride = ProgramArgumentMode.Instance.ManufacturerOverrideArgument();

      LoadManufacturersFromFile();

      if (!String.IsNullOrEmpty(manufacturerOverride))
      {
        // Only this first entry survives, and its TargetAudience is kept from the file; an empty
        // file makes First throw InvalidOperationException.
        Manufacturer m = Manufacturers.First();

        m.Name = manufacturerOverride;
        m.Slides = manufacturerOverride;
        m.Skin = manufacturerOverride;

        this.SpecialConditions(manufacturerOverride, m);
        Manufacturers.Clear();
        Manufacturers.Add(m);
      }

    }

    /// <summary>
    /// Two exact, case-sensitive override names get fixed skin and slides values; any other name
    /// keeps the override in all three fields.
    /// </summary>
    private void SpecialConditions(string manufacturerOverride, Manufacturer m)
    {
      if (manufacturerOverride.Equals("LanraVel Prinovan Group"))
      {
        m.Skin = "LanraVel Brazil";
        m.Slides = "LanraVel";
        return;
      }

      if (manufacturerOverride.Equals("LanraVel General"))
      {
        m.Slides = "Prinovan Group";
        m.Skin = "Zenrovio";
      }
    }

    private void LoadManufacturersFromFile()
    {
      string filename = "Manufacturers.config";
      string path = Path.Combine(Environment.CurrentDirectory, filename);

      XDocument doc = XDocument.Load(path);

      IEnumerable<XElement> manufacturers = doc.Descendants(MANUFACTURER);

      foreach (XElement e in manufacturers)
      {
        Manufacturer m = new Manufacturer();
        // All four child elements must exist, because a missing one makes Element return null and
        // reading Value then throws.
        m.Name = e.Element(NAME).Value;
        m.Slides = e.Element(SLIDES).Value;
        m.Skin = e.Element(SKIN).Value;
        m.TargetAudience = e.Element(TARGET_AUDIENCE).Value;
        Manufacturers.Add(m);
      }
    }
  }
}

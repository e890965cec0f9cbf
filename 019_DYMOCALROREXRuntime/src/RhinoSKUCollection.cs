using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace DYMO.CALROREX.Runtime
{
  ///<summary>Special class that is used to serialize Rhino SKUs</summary>
  [Serializable()]
  [XmlRoot("RhinoSKUCollection")]
  public class RhinoSKUCollection : List<DZConsumable>
  {
    /// <summary>
    /// Parameterless constructor that XML serialization requires to create the collection before
    /// adding items.
    /// </summary>
    public RhinoSKUCollection()
    {
    }
  }
}

using System;

namespace Swiss
 {
  /// <summary>marks a type as having been tested with a class unit file</summary>
  internal class IsTestedAttribute : Attribute
   {
    /// <summary>converts from type to text</summary>
    public override string ToString() => "Tested";
   }
 }

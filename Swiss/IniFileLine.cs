namespace Swiss
 {
  /// <summary>line of an .INI file</summary>
  internal class IniFileLine
   {
    public IniFileLine(string aSection, string aKey, string aValue, string aComment)
     {
      Section = aSection.Trim();
      Key = aKey.Trim();
      // Null or empty values are kept as given, so a missing value stays distinguishable from an
      // empty one; only non-empty values are trimmed.
      Value = string.IsNullOrEmpty(aValue) ? aValue : aValue.Trim();
      Comment = aComment.Trim();
     }

    /// <summary>
    /// Any object is stored as its ToString() text, then trimmed like a string value.
    /// </summary>
    public IniFileLine(string aSection, string aKey, object aValue, string aComment) : this(aSection, aKey, aValue.ToString(), aComment)
     { }

    /// <summary>optional line of text that comes after a hash (#) and explains the entry</summary>
    public string Comment { get; set; }

    /// <summary>identifier for the value (on the left side of the equals in a line)</summary>
    public string Key { get; set; }

    /// <summary>section ([section]) in which the entry is found (or to be found)</summary>
    public string Section { get; set; }

    /// <summary>value of the entry (on the right side of the equal sign in a line)</summary>
    public string Value { get; set; }
   }
 }

using System;
using System.Globalization;

namespace DentrixConverter.Misc {
  /// <summary>
  /// represents a date within the system (day number represents a date, not an internal value)
  /// </summary>
  public struct DBDate {
    /// <summary>
    /// the internal representation of the year
    /// </summary>
    private readonly int _year;
    /// <summary>
    /// the internal representation of the month
    /// </summary>
    private readonly int _month;
    /// <summary>
    /// the internal representation of the day
    /// </summary>
    private readonly int _day;
    /// <summary>
    /// constructs a new instance of the <see cref="DBDate"/> class
    /// internally to store the year as a value from (1 - 9999), 
    /// we store the value from (0 - 9998)
    /// </summary>
    /// <param name="year">the year value (1 - 9999)</param>
    /// <param name="month">the month value (1 - 12)</param>
    /// <param name="day">the day value (1 - 31)</param>
    public DBDate(int year, int month, int day) : this(new DateTime(year, month, day)) { }

    /// <summary>
    /// constructs a new instance of the <see cref="DBDate"/> class
    /// </summary>
    /// <param name="date">the data to use for initialization</param>
    public DBDate(DateTime date) {
      // Each part is stored one below its calendar value, so the default struct reads back as
      // 1/1/0001 rather than an invalid 0/0/0000; the getters add the one back.
      _year = date.Year - 1;
      _month = date.Month - 1;
      _day = date.Day - 1;
    }
    /// <summary>
    /// gets a <see cref="DBDate"/> with the value for today
    /// </summary>
    public static DBDate Today {
      get {
        // Uses local time, so the date can differ from the UTC date near midnight.
        return new DBDate(DateTime.Now);
      }
    }
    /// <summary>
    /// gets the year value - internally stored in a compact format as range from 0 - 9998, this property returns
    /// an actual year value for a date such as 2 (which would be stored as 1)
    /// </summary>
    public int Year {
      get {
        // Adds back the one subtracted in the constructor; for example a stored 2023 reads as
        // 2024.
        return _year + 1;
      }
    }
    /// <summary>
    /// gets the month value - internally stored in a compact format as range from 0 - 11, this property returns
    /// an actual month value for a date such as 2 (which would be stored as 1)
    /// </summary>
    public int Month {
      get {
        return _month + 1;
      }
    }
    /// <summary>
    /// gets the day value - internally stored in a compact format as range from 0 - 30, this property returns
    /// an actual day value for a date such as 2 (which would be stored as 1)
    /// </summary>
    public int Day {
      get {
        return _day + 1;
      }
    }
    /// <summary>
    /// creates a <see cref="DateTime"/> object from the date
    /// </summary>
    public DateTime DateTime {
      get {
        // This can throw only if the fields hold values no constructor produces, since every
        // constructor goes through a valid DateTime.
        return new DateTime(Year, Month, Day);
      }
    }
    /// <summary>
    /// converts a string to a date in the format of MM/dd/yyyy
    /// </summary>
    /// <remarks>date must be in en-US culture so we can parse the MM/dd/yyyy style format</remarks>
    /// <param name="value">the string to parse</param>
    /// <returns>the date that was parsed from the string</returns>
    public static DBDate Parse(string value) {
      // This parses with the current thread culture, not en-US, so "03/04/2024" reads as April 3
      // under a day-first culture; pass a culture to get the MM/dd/yyyy reading.
      return new DBDate(DateTime.Parse(value));
    }
    /// <summary>
    /// converts a string to a date in the format of MM/dd/yyyy
    /// </summary>
    /// <remarks>date must be in en-US culture so we can parse the MM/dd/yyyy style format</remarks>
    /// <param name="value">the string to parse</param>
    /// <param name="culture">the culture to parse the specified value using</param>
    /// <returns>the date that was parsed from the string</returns>
    public static DBDate Parse(string value, CultureInfo culture) {
      return new DBDate(DateTime.Parse(value, culture));
    }
    /// <summary>
    /// converts this dbdate as a nullable datetime
    /// </summary>
    /// <param name="dt">a nullable <see cref="DateTime"/> to convert to a nullable <see cref="DBDate"/></param>
    /// <returns>a nullable <see cref="DBDate"/> object representing the converted datetime value if it is present
    /// otherwise null</returns>
    public static DBDate? Convert(DateTime? dt) {
      // Any time-of-day part of the value is dropped, leaving only the year, month and day.
      return !dt.HasValue ? (DBDate?)null : new DBDate(dt.Value);
    }
    /// <summary>
    /// converts this dbdate as a nullable datetime
    /// </summary>
    /// <param name="date">a nullable <see cref="DBDate"/> to convert to a nullable <see cref="DateTime"/></param>
    /// <returns>a nullable <see cref="DateTime"/> object representing the converted datetime value if it is present
    /// otherwise null</returns>
    public static DateTime? Convert(DBDate? date) {
      return !date.HasValue ? (DateTime?)null : date.Value.DateTime;
    }

    /// <summary>
    /// compares two dates for equality by examining its day, month, and year properties
    /// </summary>
    /// <param name="d1">the first database date</param>
    /// <param name="d2">the second database date</param>
    /// <returns>true if they are equal, otherwise false</returns>
    public static bool operator ==(DBDate d1, DBDate d2) {
      // Compares the calendar parts only, so two dates built from different times on the same day
      // are equal.
      return
        d1.Year == d2.Year &&
        d1.Month == d2.Month &&
        d1.Day == d2.Day;
    }
    /// <summary>
    /// compares two dates for inequality by examining its day, month, and year properties
    /// </summary>
    /// <param name="d1">the first database date</param>
    /// <param name="d2">the second database date</param>
    /// <returns>true if they are different, otherwise false</returns>
    public static bool operator !=(DBDate d1, DBDate d2) {
      return
        d1.Year != d2.Year ||
        d1.Month != d2.Month ||
        d1.Day != d2.Day;
    }
    /// <summary>
    /// implements the <see cref="Object.ToString"/> method
    /// </summary>
    /// <returns>a string representation of the data object</returns>
    public override string ToString() {
      // The output follows the current culture's short date pattern, so it should not be parsed
      // back under another culture.
      return DateTime.ToShortDateString();
    }
    /// <summary>
    /// converts the date value to a string in the format masks
    /// </summary>
    /// <returns>the string representation of this date</returns>
    public string ToMmDdYyyyString() {
      // The "/" in a custom format is the culture's date separator, so under some cultures this
      // does not yield slashes.
      return DateTime.ToString("MM/dd/yyyy");
    }
    /// <summary>
    /// converts the date value to a string in the format masks
    /// </summary>
    /// <returns>the string representation of this date</returns>
    public string ToMmDdYyyyString(CultureInfo culture) {
      return DateTime.ToString("MM/dd/yyyy", culture);
    }
    /// <summary>
    /// determines whether this instance is equal to another instance
    /// </summary>
    /// <param name="other">the other instance</param>
    /// <returns>true if the instances are the same, false otherwise</returns>
    public bool Equals(DBDate other) {
      return
        other._year == _year &&
        other._month == _month &&
        other._day == _day;
    }
    /// <summary>
    /// implements the <see cref="Object.Equals(object)"/>
    /// </summary>
    /// <param name="obj">the object to compare</param>
    /// <returns>true if the instance and the object are the same</returns>
    public override bool Equals(object obj) {
      if (ReferenceEquals(null, obj))
        return false;
      // Only an exact DBDate matches; a boxed DateTime for the same day is not equal.
      return obj.GetType() != typeof(DBDate) ? false : Equals((DBDate)obj);
    }
    /// <summary>
    /// implements the <see cref="Object.GetHashCode"/> method
    /// </summary>
    /// <returns>the hashcode for the date</returns>
    public override int GetHashCode() {
      unchecked {
        var result = _year;
        // The multiply and xor run unchecked so overflow wraps instead of throwing; equal dates
        // always give equal hashes because the same fields are hashed.
        result = (result * 397) ^ _month;
        result = (result * 397) ^ _day;
        return result;
      }
    }
  }
}

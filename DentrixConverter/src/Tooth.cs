using System;
using DentrixConverter.DataProvider;

namespace DentrixConverter {
  /// <summary>
  /// Represents a tooth within the mouth by associating a tooth number with its numbering scheme.
  /// </summary>
  public class Tooth {
    /// <summary>
    /// Readonly underlying tooth number
    /// </summary>
    private readonly string _toothNumber;
    /// <summary>
    /// Readonly underlying tooth notation scheme
    /// </summary>
    private readonly ToothNumberingSchemeEnum _toothNumberingScheme;
    /// <summary>
    /// Initializes a new instance of the <see cref="Tooth"/> class.
    /// </summary>
    /// <param name="number">The number.</param>
    /// <param name="toothNumberingScheme">The tooth Numbering Scheme - US or Universal</param>
    public Tooth(string number, ToothNumberingSchemeEnum toothNumberingScheme) {
      // Lowercased so that letter teeth match the 'a'–'t' ranges below whatever case the source
      // uses; a null number throws.
      _toothNumber = number.ToLower();
      _toothNumberingScheme = toothNumberingScheme;
    }
    /// <summary>
    /// Gets the Tooth Number
    /// </summary>
    /// <value>The tooth number.</value>
    public int ToothNumber {
      // Returns -1 for US input outside 1–32 and a–t. Universal input is passed through when it
      // parses as an integer and gives 0 otherwise.
      get {
        var toothNumber = -1;

        if (_toothNumberingScheme == ToothNumberingSchemeEnum.UnitedStates) {
          int i;
          if (int.TryParse(_toothNumber, out i)) {
            // Each US quadrant maps to a two-digit number; for example 1 gives 18, 9 gives 21, 17
            // gives 38 and 25 gives 41.
            if (i >= 1 && i <= 8)
              toothNumber = 19 - i;

            if (i >= 9 && i <= 16)
              toothNumber = 12 + i;

            if (i >= 17 && i <= 24)
              toothNumber = 55 - i;

            if (i >= 25 && i <= 32)
              toothNumber = 16 + i;
          } else {
            // alphabetic only
            if (_toothNumber.Length == 1) {
              // Letter position from 1 to 20; for example 'a' gives 55, 'f' gives 61, 'k' gives 75
              // and 'p' gives 81.
              var x = _toothNumber[0] - 96;

              if (_toothNumber[0] >= 'a' && _toothNumber[0] <= 'e')
                toothNumber = 56 - x;

              if (_toothNumber[0] >= 'f' && _toothNumber[0] <= 'j')
                toothNumber = 55 + x;

              if (_toothNumber[0] >= 'k' && _toothNumber[0] <= 'o')
                toothNumber = 86 - x;

              if (_toothNumber[0] >= 'p' && _toothNumber[0] <= 't')
                toothNumber = 65 + x;
            }
          }
        } else {
          // Universal
          int.TryParse(_toothNumber, out toothNumber);
        }

        return toothNumber;
      }
    }
  }
}

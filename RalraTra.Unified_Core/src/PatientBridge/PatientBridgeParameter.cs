using System;

namespace RalraTra.Unified_Core.PatientBridge
{
    /// <summary>
    /// One command-line switch or bridge-file line form: its usage text, the test that recognises
    /// it at a position, and the action that takes its value and returns the last index it used.
    /// </summary>
    public class PatientBridgeParameter
    {
        private readonly Func<string, int, bool> _isMatch;
        private readonly Func<string[], int, int> _evaluateValue;

        public PatientBridgeParameter(string usage, Func<string, int, bool> isMatch, Func<string[], int, int> evaluateValue)
        {
            Usage = usage;
            _isMatch = isMatch;
            _evaluateValue = evaluateValue;
        }

        public string Usage { get; private set; }

        public bool IsMatch(string value, int index)
        {
            return _isMatch(value, index);
        }

        public int EvaluateValue(string[] values, int index)
        {
            return _evaluateValue(values, index);
        }
    }
}

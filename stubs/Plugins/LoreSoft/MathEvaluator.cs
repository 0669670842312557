// Stand-in for LoreSoft's MathEvaluator (LoreSoft.MathExpressions): evaluates the arithmetic text LaunchMenuController.DrawGraph builds.
using System;
using System.Globalization;

namespace LoreSoft.MathExpressions
{
    /// <summary>
    /// Evaluates numbers with + - * / ^, parentheses and unary signs, e.g. "-1*((-4.9)^2)+3*(-4.9)-6".
    /// ^ binds tighter than a leading minus and groups from the right: -2^2 is -4, 2^3^2 is 512.
    /// A decimal comma (as a comma culture prints a float) is read as a decimal point.
    /// </summary>
    public class MathEvaluator
    {
        private string _Text;
        private int _Position;

        public double Evaluate(string expression)
        {
            if (expression == null)
            {
                throw new ArgumentNullException(nameof(expression));
            }
            _Text = expression.Replace(" ", string.Empty);
            _Position = 0;
            double lResult = ParseSum();
            if (_Position < _Text.Length)
            {
                throw new FormatException("Unexpected '" + _Text[_Position] + "' at " + _Position + " in \"" + expression + "\".");
            }
            return lResult;
        }

        // sum := product (('+' | '-') product)*
        private double ParseSum()
        {
            double lValue = ParseProduct();
            while (_Position < _Text.Length && (_Text[_Position] == '+' || _Text[_Position] == '-'))
            {
                char lOperator = _Text[_Position++];
                double lRight = ParseProduct();
                lValue = lOperator == '+' ? lValue + lRight : lValue - lRight;
            }
            return lValue;
        }

        // product := signed (('*' | '/') signed)*
        private double ParseProduct()
        {
            double lValue = ParseSigned();
            while (_Position < _Text.Length && (_Text[_Position] == '*' || _Text[_Position] == '/'))
            {
                char lOperator = _Text[_Position++];
                double lRight = ParseSigned();
                lValue = lOperator == '*' ? lValue * lRight : lValue / lRight;
            }
            return lValue;
        }

        // signed := ('+' | '-') signed | power
        private double ParseSigned()
        {
            if (_Position < _Text.Length && (_Text[_Position] == '-' || _Text[_Position] == '+'))
            {
                char lSign = _Text[_Position++];
                double lValue = ParseSigned();
                return lSign == '-' ? -lValue : lValue;
            }
            return ParsePower();
        }

        // power := primary ('^' signed)?
        private double ParsePower()
        {
            double lBase = ParsePrimary();
            if (_Position < _Text.Length && _Text[_Position] == '^')
            {
                _Position++;
                return Math.Pow(lBase, ParseSigned());
            }
            return lBase;
        }

        // primary := number | '(' sum ')'
        private double ParsePrimary()
        {
            if (_Position >= _Text.Length)
            {
                throw new FormatException("Unexpected end of \"" + _Text + "\".");
            }
            if (_Text[_Position] == '(')
            {
                _Position++;
                double lValue = ParseSum();
                if (_Position >= _Text.Length || _Text[_Position] != ')')
                {
                    throw new FormatException("Missing ')' in \"" + _Text + "\".");
                }
                _Position++;
                return lValue;
            }

            // Only digits, '.' and ',' make a number here, so a name such as a variable or a
            // function like sin reaches the throw below as an unexpected character, unlike
            // LoreSoft's evaluator, which also reads variables and functions.
            int lStart = _Position;
            while (_Position < _Text.Length && (char.IsDigit(_Text[_Position]) || _Text[_Position] == '.' || _Text[_Position] == ','))
            {
                _Position++;
            }
            if (_Position == lStart)
            {
                throw new FormatException("Unexpected '" + _Text[_Position] + "' at " + _Position + " in \"" + _Text + "\".");
            }
            string lNumber = _Text.Substring(lStart, _Position - lStart).Replace(',', '.');
            return double.Parse(lNumber, NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture);
        }
    }
}

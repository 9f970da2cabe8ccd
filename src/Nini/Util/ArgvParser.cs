using System;
using System.Text.RegularExpressions;
using System.Collections.Specialized;

namespace Nini.Util
{
    /// <summary>
    /// Takes an argv array or a string and parses it into command-line 
    /// arguments.
    /// </summary>
    public class ArgvParser
    {
        private StringDictionary parameters;

		/// <summary>
		/// Parses the command-line string specified into parameters.
		/// </summary>
		/// <param name="args">UNIX-like parameter string to parse.</param>
		/// <example>
		/// String: --foo=bar -t "Hello world" --user=guest
		/// Param 1: --foo=bar
		/// Param 2: -t "Hello world"
		/// Param 3: --user=guest
		/// </example>
		public ArgvParser(string args)
		{
			string pattern = @"-{1,2}(?<param>[^\s=]+)(=(?<long>"")(?<value>[^""]*)""|='(?<short>)(?<value>[^']*)'|=(?<none>)(?<value>[^\s]*)|!(?<param>[^\s]+)!|\s+(?<long>"")(?<value>[^""]*)""|\s+(?<short>)'(?<value>[^']*)'|(?<none>)(?<value>[^-\s]*))?";

			MatchCollection mc = new Regex(pattern, RegexOptions.Compiled).Matches(args);
			string[] parts = new string[mc.Count];

			for (int i = 0; i < mc.Count; ++i)
			{
				parts[i] = mc[i].Value.Trim();
			}

			Parse(parts);
		}

        /// <summary>
        /// Parses the specified command line arguments.
        /// </summary>
        /// <param name="args">
        /// Command line arguments to parse.
        /// </param>
        public ArgvParser(string[] args)
        {
			Parse(args);
        }

		private void Parse(string[] args)
		{
            // StringDictionary keys are case-insensitive, so "-Foo" and "-foo" share one entry.
            parameters = new StringDictionary();

            // A part beginning with one or two dashes names a parameter ending at '=', ':' or
            // whitespace; any text after that separator is its value. Parts that don't match are
            // taken as values.
            Regex splitter = new Regex(@"^-{1,2}(?<param>[^=:\s]+)([=:\s]\s*(?<value>.*))?$", RegexOptions.Compiled);

            char[] quotes = {'"', '\''};
            string parameter = null;
            Match part;

            foreach (string txt in args)
            {
                part = splitter.Match(txt);

                if (!part.Success)
                {
                    // Found a value (for the last parameter found (space separator))
                    if (parameter != null)
                    {
                        // A bare value overwrites the last parameter's value, so "-t a b" leaves t
                        // as "b"; values before any parameter are dropped.
                        parameters[parameter] = txt.Trim(quotes);
                    }
                }
                else
                {
                    parameter = part.Groups["param"].Value;
                    // A parameter without a value is stored as an empty string, and a repeated
                    // parameter keeps its last value.
                    parameters[parameter] = part.Groups["value"].Value.Trim(quotes);
                }
            }
		}

        /// <summary>
        /// Retrieve a parameter value if it exists.
        /// </summary>
        public string this [string param]
        {
            get{ return parameters[param]; }
        }

        internal static double RoundValue(double value, int a, char b)
        {
            // Midpoints round to even, so 2.5 gives 2.
            return Math.Round(value);
        }

        internal static Type GetObjectType<T>(object target, int a, char b)
        {
            return target.GetType();
        }
    }
}

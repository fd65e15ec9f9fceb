/*
 * Translates a text filter naming equipment by Name, Model, Options and Presence clauses, joined
 * by and, or, commas and parentheses, into an expression string built from IsModel and HasOptions
 * calls combined with && and ||. MatchEquipment splits the text at a trailing parenthesized group,
 * found with FindContainingParen, and recurses on both sides. Each single equipment goes to
 * MatchSingleEquipment, which picks out the name and the model/option text by regex.
 * MatchModelInfo then turns the model wildcard into an anchored regex and hands the option list to
 * MatchOptions, which splits it the same way. On failure the methods set error and return the
 * message text itself, so callers must test the error flag.
 */
using System;
using System.Text.RegularExpressions;
using Agilent.TMDeveloper.ComponentModel.Connections;
namespace Agilent.TMDeveloper.ComponentModel.Utility
{
    /// <summary>
    /// Stateless; all members are static and keep nothing between calls.
    /// </summary>
    public class ModelOptionFilterConverter
    {
        /// <summary>
        /// Needs a non-null, non-blank argument, because after Trim the last-character check
        /// indexes Length-1, so an empty string throws. The returned expression is only usable when
        /// error is false.
        /// </summary>
        public static string MatchEquipment(string multiEquipmentExpression, out bool error, out string errorString)
        {
            multiEquipmentExpression = multiEquipmentExpression.Trim();
            // Only a trailing ')' triggers splitting; text such as "(A) or B", whose group ends
            // earlier, goes whole to MatchSingleEquipment.
            if (multiEquipmentExpression[multiEquipmentExpression.Length-1] == ')')
            {
                int pos = FindContainingParen(multiEquipmentExpression);
                // pos 0 means the final ')' closes a '(' at index 0, as in "(Model=E1)", or no
                // matching '(' exists; either way the outer pair is stripped and the inside is
                // parsed as one equipment, without further splitting.
                if (pos == 0)
                {
                    // if index return is 0 then the above string has no ending paren or has no closing paren at 0, which means its a big paren
                    // remove the paren.
                    Match m = Regex.Match(multiEquipmentExpression, @"^\( *(.*?) *\)$", RegexOptions.IgnoreCase);
                    if (!m.Success)
                    {
                        error = true;
                        errorString = String.Format("The equipment expression {0} contains an ending paren but does not match '(filter expression for one equipment)'", multiEquipmentExpression);
                        return errorString;
                    }
                    else
                        return MatchSingleEquipment(m.Groups[1].Value, out error, out errorString); // everything is fine, match the replaced value now
                }
                else
                {
                    // need to independently parse the back side.
                    string frontPart = multiEquipmentExpression.Substring(0, pos); // this part should start end end with and|or|,
                    // Takes the text strictly between the '(' at pos and the final ')': for "A or
                    // (B)" pos is 5 and Substring(6, 1) yields "B".
                    string backPart = multiEquipmentExpression.Substring(pos + 1, multiEquipmentExpression.Length - pos - 2);
                    // One of the above pieces might not have an ending paren too, so we can leave it up to the recursive method to 
                    // work those out.
                    Match m = Regex.Match(frontPart, @"^(.*[^ ]) *((?<=(?: |\)))(?:and|or)|,) *$", RegexOptions.IgnoreCase);
                    string op = m.Groups[2].Value.ToLower().Replace(" ", "");
                    if (op.Equals(",") || op.Equals("or") || op.Equals("and"))
                    {
                        // The front goes back through MatchEquipment because it may end in its own
                        // group: for "(A) or (B)" the front is "(A)", which then takes the pos 0
                        // branch.
                        string front = MatchEquipment(m.Groups[1].Value, out error, out errorString);
                        bool backError; string backErrorString;
                        string back = MatchEquipment(backPart, out backError, out backErrorString);
                        // The front part's error wins; the back's error is copied only when the
                        // front parsed without one, so a single message is reported.
                        if (!error) { error = backError; errorString = backErrorString; }
                        // A comma is treated like "or", and only the back operand is
                        // parenthesized, so "A, (B)" gives "<A> || (<B>)".
                        return String.Format(op.Equals("and") ? "{0} && ({1})" : "{0} || ({1})", front, back);
                    }
                    else
                    {
                        error = true;
                        errorString = String.Format("Unable to parse the equipment expression {0} for pattern 'expression and|or expression. Unable to determine logical operator", multiEquipmentExpression);
                        return errorString;
                    }
                }
            }
            else
                return MatchSingleEquipment(multiEquipmentExpression, out error, out errorString);            
        }

        /// <summary>
        /// Scans from the end, counting ')' as +1 and '(' as -1, and returns the first index where
        /// the count is back to zero, which is the '(' matching the final ')'. For "(a)(b)" it
        /// returns 3, and for "(a(b))" it returns 0. An unbalanced "a)" also returns 0, so callers
        /// see it as a full wrap.
        /// </summary>
        private static int FindContainingParen(string Expression)
        {
            int n = 0; // the index where the opening paren was found for the corresponding closing paren.
            if (Expression[Expression.Length - 1] != ')')
                throw new ArgumentException("Invalid argument for, FindContainigParen. The argument string does not have ending paren: \"" + Expression + "\"");
            for (int i = Expression.Length - 1; i >= 0; i--)
            {
                if (Expression[i] == '(')
                    n--;
                else if (Expression[i] == ')')
                    n++;
                if (n == 0)
                    return i;
            }
            return 0; // none found..
        }

        /// <summary>
        /// Tries four patterns from most to least specific: Name, Model and Presence; Name and
        /// Model; Model and Presence; Model alone. The first match decides. The "Model..." text is
        /// lowercased and passed with the name to MatchModelInfo. The name keeps its case and is
        /// empty when there is no Name clause or the clause is an empty "Name =".
        /// </summary>
        public static string MatchSingleEquipment(string equipmentExpression, out bool error, out string errorString)
        {
            // The greedy Model.+ keeps everything up to the last "Presence =" (or "Presenc ="), so
            // model and option text may hold spaces and commas; keywords match regardless of case.
            Match m = Regex.Match(equipmentExpression, @"^Name *= *?(?<name>[a-zA-Z0-9\*\?]+)?[, ]*(?<modeloption>Model.+)[, ]*Presence? *= *(?:(?<presence>.+)) *$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                string presence = m.Groups["presence"].Value;
                string name = m.Groups["name"].Value;
                string modeloption = m.Groups["modeloption"].Value.ToLower();
                return MatchModelInfo(name, modeloption, out error, out errorString);
            }
            else
            {
                m = Regex.Match(equipmentExpression, @"^Name *= *?(?<name>[a-zA-Z0-9\*\?]+)?[, ]*(?<modeloption>Model.+) *$", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    string name = m.Groups["name"].Value;
                    string modeloption = m.Groups["modeloption"].Value.ToLower();
                    return MatchModelInfo(name, modeloption, out error, out errorString);
                }
                else
                {
                    m = Regex.Match(equipmentExpression, @"^(?<modeloption>Model.+)[, ]*Presence? *= *(?:(?<presence>.+)) *$", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        string presence = m.Groups["presence"].Value;
                        string modeloption = m.Groups["modeloption"].Value.ToLower();
                        return MatchModelInfo(String.Empty, modeloption, out error, out errorString);
                    }
                    else
                    {
                        m = Regex.Match(equipmentExpression, @"^(?<modeloption>Model.+) *$", RegexOptions.IgnoreCase);
                        if (m.Success)
                        {
                            string modeloption = m.Groups["modeloption"].Value.ToLower();
                            return MatchModelInfo(String.Empty, modeloption, out error, out errorString);
                        }
                        else
                        {
                            error = true;
                            errorString = String.Format("The equipment expression {0} did not match the pattern 'Name = <equipName> Model = <model> Option = <option> Presence = <presence>'. Note the separation between Keywords can be a ',' too and the keywords are not case sensitive.", equipmentExpression);
                            return errorString;
                        }
                    }
                }
            }

        }

        /// <summary>
        /// Builds IsModel(...) and, unless all options are allowed, joins it by &amp;&amp; to the
        /// MatchOptions result, prefixing "name." when a name is given. It tries three patterns:
        /// unquoted model with options, model alone, and a quoted form. error starts false and is
        /// set only by the final failure branch or by MatchOptions.
        /// </summary>
        public static string MatchModelInfo(string name, string ModelOptionExpr, out bool error, out string errorString)
        {
            error = false;
            errorString = string.Empty;
            Match m;
            string modelOptionExprLower = ModelOptionExpr.ToLower();
            m = Regex.Match(modelOptionExprLower, @"^model *= *?(?<model>[a-z0-9\*\?]+)?[, ]*options? *= *(?:(?<option>.+)|(?<option>all options)) *$", RegexOptions.IgnoreCase);
            if (m.Success)
            {
                string model = m.Groups["model"].Value.ToLower();
                string option = m.Groups["option"].Value;
                // Wildcards become regex syntax anchored at both ends: '*' becomes ".*", and '?'
                // and 'x' each become '.'. Because the text is already lowercased, 'X' counts too,
                // so "34x*" gives "^34..*$".
                model = "^" + model.Replace("*", ".*").Replace("?", ".").Replace("x",".") + "$";
                // "all options", in any spacing, drops the option test: "model=e44 options=all
                // options" with no name gives IsModel("^e44$").
                if(name == string.Empty)
                    if(option.ToLower().Replace(" ","").Equals("alloptions"))
                        return String.Format("IsModel(\"{0}\")", model);
                    else
                        return String.Format("IsModel(\"{0}\") && ({1})", model,
                            MatchOptions(name, option, out error, out errorString));
                else
                    if (option.ToLower().Replace(" ", "").Equals("alloptions"))
                        return String.Format("{0}.IsModel(\"{1}\")", name, model);
                    else
                        return String.Format("{0}.IsModel(\"{1}\") && ({2})", name, model,
                            MatchOptions(name, option, out error, out errorString));
            }
            else
            {
                // Model with no options clause. If the model token is absent, the pattern becomes
                // "^$".
                m = Regex.Match(modelOptionExprLower, @"^model *= *?(?<model>[a-z0-9\*\?]+)?$", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    string model = "^" + m.Groups["model"].Value.Replace("*", ".*").Replace("?", ".").Replace("x", ".") + "$";
                    if (String.IsNullOrEmpty(name))
                        return String.Format("IsModel(\"{0}\")", model);
                    else
                        return String.Format("{0}.IsModel(\"{1}\")", name, model);
                }
                else // try another pattern
                {
                    // Allows optional double quotes around the model and requires them around the
                    // options unless the value is "all options". The model may also contain '-',
                    // '_' and '.', which pass into the regex unchanged.
                    m = Regex.Match(modelOptionExprLower, @"^model *= *\""?(?<model>[a-z0-9-_\.\*\?]+)\""? *options? *= *(?:\""(?<option>.+)\""|(?<option>all options)) *$", RegexOptions.IgnoreCase);
                    if (m.Success)
                    {
                        string model = m.Groups["model"].Value.ToLower();
                        string option = m.Groups["option"].Value;
                        model = "^" + model.Replace("*", ".*").Replace("?", ".").Replace("x", ".") + "$";
                        if (name == string.Empty)
                            if (option.ToLower().Replace(" ", "").Equals("alloptions"))
                                return String.Format("IsModel(\"{0}\")", model);
                            else
                                return String.Format("IsModel(\"{0}\") && ({1})", model,
                                    MatchOptions(name, option, out error, out errorString));
                        else
                            if (option.ToLower().Replace(" ", "").Equals("alloptions"))
                                return String.Format("{0}.IsModel(\"{1}\")", name, model);
                            else
                                return String.Format("{0}.IsModel(\"{1}\") && ({2})", name, model,
                                    MatchOptions(name, option, out error, out errorString));
                    }
                    else
                    {
                        error = true;
                        errorString = String.Format("The model-option expression {0} did not match 'Model = <model> Option = <option>'. . Note the separation between Keywords can be a ',' too and the keywords are not case sensitive.", ModelOptionExpr);
                        return errorString;
                    }
                }
            }

        }

        /// <summary>
        /// Only double quotes are trimmed, not spaces, so a space after a final ')' keeps the text
        /// out of the parenthesis branch. If nothing remains after trimming, the last-character
        /// index throws.
        /// </summary>
        public static string MatchOptions(string name, string OptionExpression, out bool error, out string errorString)
        {
            error = false;
            errorString = string.Empty;
            OptionExpression = OptionExpression.Trim(new char[] { '\"' });
            string retVal;
            Match m;
            string op;
            if (OptionExpression[OptionExpression.Length - 1] == ')')
            {
                int pos = FindContainingParen(OptionExpression);
                if (pos == 0)
                {
                    // if index return is 0 then the above string has no ending paren or has no closing paren at 0, which means its a big paren
                    // remove the paren.
                    m = Regex.Match(OptionExpression, @"^\( *(.*?) *\)$", RegexOptions.IgnoreCase);
                    if (!m.Success)
                    {
                        error = true;
                        errorString = String.Format("The options expression {0} contains an ending paren but does not match '(filter expression for one equipment)'", OptionExpression);
                        return errorString;
                    }
                    else
                    {
                        // Unlike MatchEquipment, the inner text is parsed recursively and
                        // re-wrapped in parentheses, so grouping in "((010, 020))" is kept.
                        retVal = '(' + MatchOptions(name, m.Groups[1].Value, out error, out errorString) + ')';
                        return retVal; // everything is fine, match the replaced value now
                    }
                }
                else
                {
                    // need to independently parse the back side.
                    string frontPart = OptionExpression.Substring(0, pos); // this part should start end end with and|or|,
                    string backPart = OptionExpression.Substring(pos + 1, OptionExpression.Length - pos - 2);
                    // One of the above pieces might not have an ending paren too, so we can leave it up to the recursive method to 
                    // work those out.
                    m = Regex.Match(frontPart, @"^(.*[^ ]) *((?<=(?: |\)))(?:and|or)|,) *$", RegexOptions.IgnoreCase);
                    op = m.Groups[2].Value.ToLower().Replace(" ", "");
                    if (op.Equals(",") || op.Equals("or") || op.Equals("and"))
                    {
                        string front = MatchOptions(name, m.Groups[1].Value, out error, out errorString);
                        bool backError; string backErrorString;
                        string back = MatchOptions(name, backPart, out backError, out backErrorString);
                        if (!error) { error = backError; errorString = backErrorString; }
                        retVal = String.Format(op.Equals("and") ? "{0} && ({1})" : "{0} || ({1})", front, back);
                    }
                    else
                    {
                        error = true;
                        errorString = String.Format("Unable to parse the option expression {0} for pattern 'expression and|or expression. Unable to determine logical operator", OptionExpression);
                        return errorString;
                    }
                    return retVal;
                }
            }
            else
            {
                // Without a trailing ')', this splits off the last operator and a final
                // alphanumeric option code, and the left side recurses, so lists build from the
                // left. "010, 020 and 030" gives HasOptions("010") || HasOptions("020") &&
                // HasOptions("030"), with no parentheses added around the left part.
                m = Regex.Match(OptionExpression, @"^(.*[^ ]) *(?<=(?:|\)))(,|and|or) *([a-z0-9]+)$", RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    op = m.Groups[2].Value.ToLower().Replace(" ", "");
                    // Comma and "or" both produce ||.
                    if (op.Equals(",") || op.Equals("or"))
                    {
                        if(name == string.Empty)
                            retVal = String.Format("{0} || HasOptions(\"{1}\")", MatchOptions(name, m.Groups[1].Value, out error, out errorString), m.Groups[3].Value);
                        else
                            retVal = String.Format("{0} || {1}.HasOptions(\"{2}\")", MatchOptions(name, m.Groups[1].Value, out error, out errorString), name, m.Groups[3].Value);
                    }
                    else if (op.Equals("and"))
                    {
                        if(name == string.Empty)
                            retVal = String.Format("{0} && HasOptions(\"{1}\")", MatchOptions(name, m.Groups[1].Value, out error, out errorString), m.Groups[3].Value);
                        else
                            retVal = String.Format("{0} && {1}.HasOptions(\"{2}\")", MatchOptions(name, m.Groups[1].Value, out error, out errorString), name, m.Groups[3].Value);
                    }
                    else
                    {
                        error = true;
                        errorString = String.Format("Unable to parse the option expression {0} for pattern 'expression and|or expression. Unable to determine logical operator", OptionExpression);
                        return errorString;
                    }
                    return retVal;
                }
                else
                {
                    // No operator was found, so the whole remaining text becomes one HasOptions
                    // argument: "010" gives HasOptions("010"), or name.HasOptions("010") when a
                    // name is set.
                    if (name == string.Empty)
                        retVal = String.Format("HasOptions(\"{0}\")", OptionExpression);
                    else
                        retVal = String.Format("{0}.HasOptions(\"{1}\")", name, OptionExpression);
                    return retVal;
                }
            }
        }
    }
}

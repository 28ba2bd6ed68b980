/*
 * Declares an empty class with only a public parameterless constructor.
 */
using System;

namespace Torrinex.AF.Text
{
    public class String
    {
        public String()
        {
        }
    }
}

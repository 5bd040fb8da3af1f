/*
 * Describes a parameter by name, description and type text; its ToString returns only the name.
 */
using System;

namespace DormeRo
{
    public class UserParameters
    {
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
        public override string ToString()
        {
            return Name;
        }
    }
}

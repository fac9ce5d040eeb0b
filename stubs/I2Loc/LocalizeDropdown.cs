// Stand-in for I2.Loc.LocalizeDropdown: the terms of a Dropdown's options, in option order.
using System.Collections.Generic;
using UnityEngine;

namespace I2.Loc
{
    public class LocalizeDropdown : MonoBehaviour
    {
        public List<string> _Terms = new List<string>();
    }
}

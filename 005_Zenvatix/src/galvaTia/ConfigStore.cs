/*
 * Holds one shared static table mapping string keys to integer values.
 */
using System.Collections.Generic;

namespace galvaTia
{
    internal sealed class ConfigStore
    {
        internal static Dictionary<string, int> Values;
    }
}

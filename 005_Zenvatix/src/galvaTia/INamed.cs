/*
 * Contract for a named child item and the parent types it accepts.
 */
using System;
using System.Collections.Generic;

namespace galvaTia
{
    internal interface INamed
    {
        void SetName(string value);

        string Id();

        IEnumerable<Type> AcceptsParents();
    }
}

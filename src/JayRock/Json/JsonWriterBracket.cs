/*
 * States that a JSON writer's current bracket moves through, from Pending to Closed.
 */
using System;

namespace Jayrock.Json
{
    [Serializable]
    public enum JsonWriterBracket
    {
        Pending,
        Array,
        Object,
        Member,
        Closed
    }
}

/*
 * Holds seventy-six lookup tables, each mapping a string key to an integer, as static fields that
 * any code in the assembly can reach through the class name without an instance. The fields have
 * no initializers, so every table is null until something assigns it, and callers must assign a
 * table before reading from it.
 */
using System.Collections.Generic;

/// <summary>
/// The class is not static, but all its fields are, so an instance adds no state of its own and
/// every caller shares the same set of tables.
/// </summary>
internal class CodeTables
{
    /// <summary>
    /// Null until assigned. Once a table is set, reading through the indexer throws
    /// KeyNotFoundException for an absent key and ArgumentNullException for a null key, so
    /// TryGetValue suits strings that may be missing. Add throws on a duplicate key, while the
    /// indexer setter overwrites the existing value.
    /// </summary>
    internal static Dictionary<string, int> StringIntTable01;
    internal static Dictionary<string, int> StringIntTable02;
    internal static Dictionary<string, int> StringIntTable03;
    internal static Dictionary<string, int> StringIntTable04;
    internal static Dictionary<string, int> StringIntTable05;
    internal static Dictionary<string, int> StringIntTable06;
    internal static Dictionary<string, int> StringIntTable07;
    internal static Dictionary<string, int> StringIntTable08;
    internal static Dictionary<string, int> StringIntTable09;
    internal static Dictionary<string, int> StringIntTable10;
    internal static Dictionary<string, int> StringIntTable11;
    internal static Dictionary<string, int> StringIntTable12;
    internal static Dictionary<string, int> StringIntTable13;
    internal static Dictionary<string, int> StringIntTable14;
    internal static Dictionary<string, int> StringIntTable15;
    internal static Dictionary<string, int> StringIntTable16;
    internal static Dictionary<string, int> StringIntTable17;
    internal static Dictionary<string, int> StringIntTable18;
    internal static Dictionary<string, int> StringIntTable19;
    internal static Dictionary<string, int> StringIntTable20;
    internal static Dictionary<string, int> StringIntTable21;
    internal static Dictionary<string, int> StringIntTable22;
    internal static Dictionary<string, int> StringIntTable23;
    internal static Dictionary<string, int> StringIntTable24;
    internal static Dictionary<string, int> StringIntTable25;
    internal static Dictionary<string, int> StringIntTable26;
    internal static Dictionary<string, int> StringIntTable27;
    internal static Dictionary<string, int> StringIntTable28;
    internal static Dictionary<string, int> StringIntTable29;
    internal static Dictionary<string, int> StringIntTable30;
    internal static Dictionary<string, int> StringIntTable31;
    internal static Dictionary<string, int> StringIntTable32;
    internal static Dictionary<string, int> StringIntTable33;
    internal static Dictionary<string, int> StringIntTable34;
    internal static Dictionary<string, int> StringIntTable35;
    /// <summary>
    /// Because the tables are static, one assignment is seen by every caller in the process.
    /// Dictionary is not safe for concurrent writes, so fill a table before other threads read it,
    /// or lock around it.
    /// </summary>
    internal static Dictionary<string, int> StringIntTable36;
    internal static Dictionary<string, int> StringIntTable37;
    internal static Dictionary<string, int> StringIntTable38;
    internal static Dictionary<string, int> StringIntTable39;
    internal static Dictionary<string, int> StringIntTable40;
    internal static Dictionary<string, int> StringIntTable41;
    internal static Dictionary<string, int> StringIntTable42;
    internal static Dictionary<string, int> StringIntTable43;
    internal static Dictionary<string, int> StringIntTable44;
    internal static Dictionary<string, int> StringIntTable45;
    internal static Dictionary<string, int> StringIntTable46;
    internal static Dictionary<string, int> StringIntTable47;
    internal static Dictionary<string, int> StringIntTable48;
    internal static Dictionary<string, int> StringIntTable49;
    internal static Dictionary<string, int> StringIntTable50;
    internal static Dictionary<string, int> StringIntTable51;
    internal static Dictionary<string, int> StringIntTable52;
    internal static Dictionary<string, int> StringIntTable53;
    internal static Dictionary<string, int> StringIntTable54;
    internal static Dictionary<string, int> StringIntTable55;
    internal static Dictionary<string, int> StringIntTable56;
    internal static Dictionary<string, int> StringIntTable57;
    internal static Dictionary<string, int> StringIntTable58;
    internal static Dictionary<string, int> StringIntTable59;
    internal static Dictionary<string, int> StringIntTable60;
    internal static Dictionary<string, int> StringIntTable61;
    internal static Dictionary<string, int> StringIntTable62;
    internal static Dictionary<string, int> StringIntTable63;
    internal static Dictionary<string, int> StringIntTable64;
    internal static Dictionary<string, int> StringIntTable65;
    internal static Dictionary<string, int> StringIntTable66;
    internal static Dictionary<string, int> StringIntTable67;
    internal static Dictionary<string, int> StringIntTable68;
    internal static Dictionary<string, int> StringIntTable69;
    internal static Dictionary<string, int> StringIntTable70;
    internal static Dictionary<string, int> StringIntTable71;
    internal static Dictionary<string, int> StringIntTable72;
    internal static Dictionary<string, int> StringIntTable73;
    internal static Dictionary<string, int> StringIntTable74;
    internal static Dictionary<string, int> StringIntTable75;
    /// <summary>
    /// The suffixes run from 01 to 76 without gaps. Each field is an independent reference, so two
    /// fields hold the same dictionary only if they are assigned that way.
    /// </summary>
    internal static Dictionary<string, int> StringIntTable76;
}

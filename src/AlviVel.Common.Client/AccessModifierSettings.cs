/*
 * Applies four module-wide SuppressMessage attributes so that analyzer rules CA1416, CA1069,
 * CA2000 and IDE0059 are not reported anywhere in this module. Each attribute carries its own
 * justification string.
 */
using System.Diagnostics.CodeAnalysis;

[module: SuppressMessage(
    "Security",
    "CA1416:This call site is reachable on all platforms. 'File.Delete(string)' is unsupported on: 'iOS', 'maccatalyst', 'tvOS'",
    Justification = "We dont support these platforms.")]
[module: SuppressMessage(
    "Microsoft.Design",
    "CA1069:Enums should not have duplicate values",
    Justification = "This is used for iOS encoding of data")]
[module: SuppressMessage(
    "Reliability",
    "CA2000:Dispose objects before losing scope",
    Justification = "Need to call dispose on connection after call")]
[module: SuppressMessage(
    "Style",
    "IDE0059:Unnecessary assignment of a value",
    Justification = "Unnecessary setting results in an error")]

namespace AlviVel.Common.Client;

/// <summary>
/// Declares no members; the file's only effect comes from the module attributes above.
/// </summary>
internal class AccessModifierSettings
{
}

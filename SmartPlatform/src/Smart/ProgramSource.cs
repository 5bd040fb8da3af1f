/*
 * Where a program comes from; None is 0.
 */
namespace Smart;

public enum ProgramSource
{
    None,
    User,
    Business,
    Platform
}

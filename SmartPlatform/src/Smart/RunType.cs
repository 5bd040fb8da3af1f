/*
 * Scope a run executes under; RunSystem is 0.
 */
namespace Smart;

public enum RunType
{
    RunSystem, RunProgram, RunUser
}

/*
 * Direction of a program sync log. It has no zero member.
 */
namespace Smart;

public enum ProgramLogType
{
    Pull=1, 
    Push=2
}

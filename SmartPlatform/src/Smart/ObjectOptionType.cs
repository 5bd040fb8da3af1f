/*
 * Whether an object setting is an option or an event.
 */
namespace Smart;

public enum ObjectOptionType
{
    Option,
    Event
}

/*
 * Keeps an in-memory list of named program states, each created active with a code from
 * Code.GetGuid. States are found by name, ignoring case, and updated or deleted by code. Deleting
 * stamps the modified time and marks the state inactive before removing it from the list.
 */
using System.Linq;
public class ProgramStates : Disposable
{
    private DisposableList<ProgramState> _states = new DisposableList<ProgramState>();
    /// <summary>
    /// Existing names are not checked, so a duplicate name is added too, and GetState returns the
    /// earliest one.
    /// </summary>
    public ProgramState Add(string stateName, string stateValue)
    {
        var newState = new ProgramState
        {
            StateCode = Code.GetGuid(),
            StateName = stateName,
            StateValue = stateValue,
            StateIsActive = true,
            StateCreated = DateTime.UtcNow,
            StateModified = null
        };
        _states.Add(newState);
        return newState;
    }
    public ProgramState GetState(string StateName)
    {
        return _states.FirstOrDefault(s => string.Equals(s.StateName, StateName, StringComparison.OrdinalIgnoreCase));
    }

    public void UpdateState(string stateCode, string newValue)
    {
        // The argument is looked up as a StateCode.
        var state = _states.FirstOrDefault(s => s.StateCode == stateCode);
        // An unknown code changes nothing and raises no error.
        if (state != null)
        {
            state.UpdateStateValue(newValue);
        }
    }
    public void DeleteState(string stateCode)
    {
        var state = _states.FirstOrDefault(s => s.StateCode == stateCode);
        if (state != null)
        {
            // The state is marked inactive and taken out of the list.
            state.StateModified = DateTime.UtcNow;
            state.StateIsActive = false;
            _states.Remove(state);
        }
    }
}

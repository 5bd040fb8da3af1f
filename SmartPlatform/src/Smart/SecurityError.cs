/*
 * Security check outcomes. None is 0 and value 1 has no name.
 */
namespace Smart;

public enum SecurityError 
{ 
    
    None = 0,
    KeyError=2,
    KeyLock=3,
    NoPrivileges=4,
    Unknow=5,
}

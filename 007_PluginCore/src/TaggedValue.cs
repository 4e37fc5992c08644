/*
 * Holds one value of type T plus a list of strings that starts empty. GetLabels returns the stored
 * list itself, so changes to it show here.
 */
using System.Collections.Generic;
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class TaggedValue<T>
{
    private T _result;
    private List<string> _alerts = new List<string>();
    
    public T GetValue()
    {
        return _result;
    }
    
    public void SetValue(T value)
    {
        _result = value;
    }

    public List<string> GetLabels()
    {
        return _alerts;
    }
    
    public void SetLabels(List<string> value)
    {
        _alerts = value;
    }
}

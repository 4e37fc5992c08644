/// <summary>
/// Event handler shape taking a sender and ItemPropertyChangedArgs, returning nothing.
/// </summary>
public delegate void ResultEventHandler(object sender, ItemPropertyChangedArgs e);

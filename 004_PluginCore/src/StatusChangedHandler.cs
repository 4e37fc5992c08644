/// <summary>
/// Signature for status-change callbacks: a sender and an ItemPropertyChangedArgs.
/// </summary>
public delegate void StatusChangedHandler(object sender, ItemPropertyChangedArgs e);

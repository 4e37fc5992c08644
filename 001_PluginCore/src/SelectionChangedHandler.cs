public delegate void SelectionChangedHandler(object sender, TaggedValue value);

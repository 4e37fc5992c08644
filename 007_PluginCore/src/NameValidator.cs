/*
 * Overrides name validation so that each of three decoded names throws its own exception type
 * built from the value, and any other name returns false.
 */
using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed partial class NameValidator : BuildingService {
    public override bool ValidateName(string name, string value) {
        if (name == ResourceDecoder.GetString(1125807707)) throw new ru(value);
        if (name == ResourceDecoder.GetString(1125807797)) throw new rv(value);
        if (name == ResourceDecoder.GetString(1125807778)) throw new rw(value);

        return false;
    }
}

using System.Runtime.InteropServices;

[ComVisible(false)]
public sealed class NonBlankValidator : ValidatorBase<string>
{
  /// <summary>
  /// Detect whether the given string contains no control character.
  /// </summary>
  /// <param name="text">String value.</param>
  /// <returns>If the value contains no control character, return true, otherwise return false.</returns>
  private bool IsValidText(string text) {   
      // The result depends only on control characters, and this method does not itself reject
      // empty or blank text.
      return !TextUtilities.ContainsControlCharacter(text);
  }
}

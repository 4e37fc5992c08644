/*
 * Marks a method with a command name, which is stored at construction and exposed read-only
 * through CommandName; only methods may carry it.
 */
using System;

[AttributeUsage(AttributeTargets.Method)]
public sealed class CommandAttribute : Attribute {
  private readonly string commandName;

  public CommandAttribute([NotNull] string commandName) {
    this.commandName = commandName;
  }

  [CanBeNullAttribute]
  public string CommandName {
    get {
      return commandName;
    }
  }
}

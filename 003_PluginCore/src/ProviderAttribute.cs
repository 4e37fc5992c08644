/*
 * Marks a constructor, property or method with one CollectionAccessType value, fixed at
 * construction and read back through GetProvider; at most one per target.
 */
using System;

  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Property | AttributeTargets.Method)]
  public sealed class ProviderAttribute : Attribute {
    private readonly CollectionAccessType _context;

    public ProviderAttribute(CollectionAccessType context) {
      this._context = context;
    }

    public CollectionAccessType GetProvider() {
      ProviderAttribute that = this;
      return that._context;
    }
  }

/*
 * Describes a type for display. It holds the Type, a source name, a collection kind, wrapper and
 * generic flags, and a display text. The category constructor fixes Kind to String and picks the
 * display text by MessageCategory, throwing ArgumentException for any unlisted category. The
 * second constructor takes the text, kind and element type directly. Name adds decoded text around
 * the display text when wrapped, and swaps in another decoded string for a String descriptor
 * holding the Undefined text.
 */
using System;

internal sealed class TypeDescriptor2
	{
		private readonly Type type;

		public string sourceName;

		public bool isWrapped;

		public bool isGeneric;

		public bool isReadOnly;

		public CollectionKind Kind;

		public string Alias;

		public string Suffix;

		public Type ElementType;

		private string displayText;

		public TypeDescriptor2(Type type, string name, MessageCategory category, bool wrapped = false)
		{
			this.type = type;
			Kind = CollectionKind.String;
			isWrapped = wrapped;
			sourceName = name;
			// Listed categories return inside the switch, and only the default path reaches the
			// throw below. DuctSystemType and HostObject share one display text.
			switch (category)
			{
			default:
				break;
			case MessageCategory.FamilyInstance:
				SetDisplayText(StringResolver.Decode(344123069));
				return;
			case MessageCategory.Group:
				SetDisplayText(StringResolver.Decode(344123055));
				return;
			case MessageCategory.Level:
				SetDisplayText(StringResolver.Decode(344075153));
				return;
			case MessageCategory.RevitLinkType:
				SetDisplayText(StringResolver.Decode(344123376));
				return;
			case MessageCategory.Space:
				SetDisplayText(StringResolver.Decode(344123390));
				return;
			case MessageCategory.WallType:
				SetDisplayText(StringResolver.Decode(344073238));
				return;
			case MessageCategory.DuctSystemType:
				SetDisplayText(StringResolver.Decode(344122942));
				return;
			case MessageCategory.HostObject:
				SetDisplayText(StringResolver.Decode(344122942));
				return;
			case MessageCategory.Undefined:
				SetDisplayText(StringResolver.Decode(344103089));
				return;
			}
			throw new ArgumentException();
		}

		public TypeDescriptor2(Type type, string name, string text, CollectionKind kind, bool wrapped = false, Type elementType = null)
		{
			this.type = type;
			SetDisplayText(text);
			sourceName = name;
			Kind = kind;
			isWrapped = wrapped;
			ElementType = elementType;
		}

		public Type ResolveType()
		{
			return type;
		}

		public Type[] GetTypeArguments()
		{
			// Neither constructor sets isGeneric, so it stays false until a caller assigns it.
			// When it is true, only the first two generic arguments are returned, and a type with
			// fewer throws IndexOutOfRangeException.
			if (!isGeneric)
			{
				return new Type[0];
			}
			Type t = ResolveType().GetGenericArguments()[0];
			Type t2 = ResolveType().GetGenericArguments()[1];
			return new Type[2] { t, t2 };
		}

		public string Name
		{
			get
			{
				// Wrapping is checked first, so a wrapped descriptor never gets the Undefined
				// substitution below.
				if (isWrapped)
				{
					return StringResolver.Decode(344123104) + GetDisplayText() + StringResolver.Decode(344107734);
				}
				if (Kind == CollectionKind.String && GetDisplayText() == StringResolver.Decode(344103089))
				{
					return StringResolver.Decode(344122641);
				}
				return GetDisplayText();
			}
		}

		public string GetDisplayText()
		{
			return displayText;
		}

		private void SetDisplayText(string text)
		{
			displayText = text;
		}
	}

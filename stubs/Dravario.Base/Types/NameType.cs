// Stand-in for the maker's base library, written for this project: a stream description
// (name, element type, bytes per record with 0 = element size, options).
using System;

namespace Dravario.Base.Types;

public readonly record struct NameType(string Name, Type Type, int Width = 0, int Options = 0);

/*
 * Declares an empty sealed serializer class with no members.
 */
using System.Xml.Serialization;

namespace UtilityLib 
{
	public sealed class GenericSerializer
	{
	}
}

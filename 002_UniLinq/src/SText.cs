/*
 * Pairs a uint Id with its Text string, in declaration order.
 */
using System.Runtime.InteropServices;

[StructLayout( LayoutKind.Sequential )]
public struct SText
{
	public uint		Id;
	public string	Text;
}

/*
 * Tells statement lines that come from documents apart from payment lines.
 */
namespace FakturaMVVM.Print
{
	public enum StatementItemType
	{
		Document,
		Payment
	}
}

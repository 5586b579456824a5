/*
 * Scope of a file association: machine-wide, effective, or per user.
 */
namespace Zaltenor.MailDex.Actions
{
	enum AssociationLevel : int
	{
		Machine = 0,
		Effective = 1,
		User = 2
	}
}

/*
 * Names three operations as enum values: add, modify and remove.
 */
namespace Privifen.Aurora.UIResources.Messages
{
	public enum Operation
	{
		Add,
		Modify,
		Remove
	}
}

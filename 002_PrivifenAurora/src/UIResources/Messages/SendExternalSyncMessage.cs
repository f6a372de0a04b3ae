/*
 * Carries an Operation, a mapping id and a workspace id through the MvvmLight Messenger, in the
 * same shape as ReceiveExternalSyncMessage, yet as a separate type so that registrations for the
 * two stay apart.
 */
using GalaSoft.MvvmLight.Messaging;

namespace Privifen.Aurora.UIResources.Messages
{
    /// <summary>
    /// Unlike ReceiveExternalSyncMessage this class is not sealed, so it can be subclassed.
    /// </summary>
    public class SendExternalSyncMessage : MessageBase
    {
        public SendExternalSyncMessage(Operation operation, int mappingId, int workspaceId)
        {
            Operation = operation;
            MappingId = mappingId;
            WorkspaceId = workspaceId;
        }

        public SendExternalSyncMessage(object sender, Operation operation, int mappingId, int workspaceId)
            : base(sender)
        {
            Operation = operation;
            MappingId = mappingId;
            WorkspaceId = workspaceId;
        }

        public SendExternalSyncMessage(object sender, object target, Operation operation, int mappingId, int workspaceId)
            : base(sender, target)
        {
            Operation = operation;
            MappingId = mappingId;
            WorkspaceId = workspaceId;
        }

        public Operation Operation { get; }
        public int MappingId { get; }
        public int WorkspaceId { get; }
    }
}

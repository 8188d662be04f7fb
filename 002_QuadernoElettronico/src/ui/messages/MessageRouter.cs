/*
 * Delivers messages to registered receivers, skipping any whose Guid matches the sender's, so a
 * control never receives its own broadcast. The two shared messages carry only a type and no
 * payload.
 */
using System;
using System.Collections.Generic;

namespace QuadernoElettronico.ui.messages
{
    public class MessageRouter
    {
        private List<IMessageAware> _receivers;

        public readonly Message DISABLE_NOTE_EDITING = new Message { MessageType = MessageType.DisableNoteEditing };
        public readonly Message ENABLE_NOTE_EDITING = new Message { MessageType = MessageType.EnableNoteEditing };


        public MessageRouter()
        {
            _receivers = new List<IMessageAware>();
        }

        public void RegisterReceiver(IMessageAware receiver)
        {
            _receivers.Add(receiver);
        }

        public void ClearReceiversList()
        {
            _receivers.Clear();
        }

        public void BroadcastMessage(Message message, IMessageAware sender)
        {
            var senderGuid = sender.GetGuid();
            // The count is read once, so a receiver registered during a broadcast first gets the
            // next one; a receiver registered twice gets each message twice.
            int _nrec = _receivers.Count;
            for (int i= 0; i < _nrec; i++)
            {
                IMessageAware receiver = _receivers[i];
                if (!senderGuid.Equals(receiver.GetGuid()))
                    receiver.ProcessMessage(message, sender);
            }
        }

    }
}

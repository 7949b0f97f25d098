using System;
using DorsaNia.API;
using System.Messaging;

namespace DorsaNia.Components
{
    /// <summary>
    /// Holds a received message with the transaction it was read under, and decides at termination
    /// or finalization whether that transaction is undone or kept.
    /// </summary>
    public class MSMQEvent : GeneratorEvent, IEventTerminate
    {
        /// <summary>
        /// MSMQ queue name 
        /// </summary>
        private String queueName;

        /// <summary>
        /// Identifier dans le cas ou l'on souhaite recuperer un message grâce a son Id.
        /// </summary>
        private String messageId;

        /// <summary>
        /// string value associate to event
        /// </summary>
        private String data;

        /// <summary>
        /// delay pooling for receive action only
        /// </summary>
        private int delayPooling;

        private MSMQGeneratorAction action;

        private object forlock = new object();

        private Message message;

        private MessageQueueTransaction transaction;

        /// <summary>
        /// MSMQ Event constructor
        /// </summary>
        /// <param name="sn"></param>
        /// <param name="gn"></param>
        /// <param name="dp"></param>
        /// <param name="queueName"></param>
        /// <param name="action"></param>
        /// <param name="messageId"></param>
        public MSMQEvent(string sn, string gn, EventPriority dp, string queueName, MSMQGeneratorAction action, int delayPooling, string messageId, Message message, MessageQueueTransaction transaction, String data)
            : base(sn, gn, dp)
        {
            this.queueName = queueName;
            this.action = action;
            this.delayPooling = delayPooling;
            this.messageId = messageId;
            this.message = message;
            this.transaction = transaction;
            this.data = data;
        }

        /// <summary>
        /// destructor
        /// </summary>
        ~MSMQEvent()
        {
            // Any transaction still pending when the event is collected is committed, so a message
            // that was not rolled back at stop is removed from the queue for good. An error thrown
            // on the finalizer thread would end the process: a commit that fails leaves the
            // message to come back to the queue.
            if (transaction != null)
            {
                if (transaction.Status == MessageQueueTransactionStatus.Pending)
                {
                    try { transaction.Commit(); }
                    catch { }
                }
            }
        }

        /// <summary>
        /// lieu d'apparition du message
        /// </summary>
        public String QueueName
        {
            get { return queueName; }
        }

        /// <summary>
        /// action de l'evenement
        /// </summary>
        public MSMQGeneratorAction Action
        {
            get { return action; }
        }

        /// <summary>
        /// Delay between queue pooling
        /// </summary>
        public int DelayPooling
        {
            get { return delayPooling; }
        }

        /// <summary>
        /// message Id spécifique
        /// </summary>
        public String MessageId
        {
            get { return messageId; }
        }

        /// <summary>
        /// message effectif (utilise pour rollback)
        /// </summary>
        public Message Message
        {
            get { return message; }
        }

        /// <summary>
        /// transaction
        /// </summary>
        public MessageQueueTransaction Transaction
        {
            get { return transaction; }
        }

        /// <summary>
        /// chaine associée a l'événement
        /// </summary>
        public String Data
        {
            get { return data; }
        }

        /// <summary>
        /// digest
        /// </summary>
        /// <returns></returns>
        public override String ToString()
        {
            // Id, Generated, GeneratorName and ServiceName come from the base event; the remaining
            // fields are this event's own.
            return String.Format(
                "{0} {1} : {2} [Service:{3}] [QueueName:{4}] [Action:{5}] [DelayPooling:{6}] [MessageId:{7}] [Data:{8}]",
                    this.Id,
                    this.Generated.ToString(),
                    this.GeneratorName,
                    this.ServiceName,
                    this.queueName,
                    this.action,
                    this.delayPooling,
                    this.messageId,
                    this.data);
        }

        /// <summary>
        /// Terminate method implementation
        /// </summary>
        public void Terminate(EventContext eventContext, EndCode code, ILogger logger)
        {
            // The lock keeps two concurrent Terminate calls from both seeing a pending status and
            // aborting the same transaction twice.
            lock (forlock)
            {
                // Only a service stop undoes the receive; every other end code leaves the
                // transaction pending, and it is committed once the event is finalized.
                if (transaction != null && code == EndCode.StopService)
                {
                    if (transaction.Status == MessageQueueTransactionStatus.Pending)
                    {
                        // The message is read here for its Id, so an event passed a transaction
                        // must also be passed its message.
                        logger.Write(LoggerLevel.Information, "Terminate MSMQEvent and rollback message : " + this.Id + " on group " + eventContext.GroupContext.Name
                            + " reason : " + code.ToString() + " (MSMQ Id=" + message.Id + ")");
                        // Aborting returns the message to the queue so it can be received again
                        // after a restart.
                        transaction.Abort();
                    }
                }
            }
        }
    }
}

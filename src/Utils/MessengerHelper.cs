/*
 * Static wrappers that send, register and unregister through the single process-wide
 * WeakReferenceMessenger.Default instance, so every caller shares one instance; recipients are
 * held weakly, so a recipient stops receiving once it is unregistered or garbage collected.
 */
using CommunityToolkit.Mvvm.Messaging;

namespace StudyPlanner.Utils;

public static class MessengerHelper
{
    public static void Send<TMessage>(TMessage message)
        where TMessage : class
        => WeakReferenceMessenger.Default.Send(message);

    /// <summary>
    /// The library throws if the same recipient registers twice for one message type.
    /// </summary>
    public static void Register<TRecipient, TMessage>(TRecipient recipient, MessageHandler<TRecipient, TMessage> handler)
        where TRecipient : class
        where TMessage : class
        => WeakReferenceMessenger.Default.Register(recipient, handler);

    /// <summary>
    /// Removes the recipient's registrations for every message type at once.
    /// </summary>
    public static void Unregister<TRecipient>(TRecipient recipient)
        where TRecipient : class
        => WeakReferenceMessenger.Default.UnregisterAll(recipient);

    /// <summary>
    /// Removes only the TMessage registration, leaving the recipient's other registrations active.
    /// </summary>
    public static void Unregister<TRecipient, TMessage>(TRecipient recipient)
        where TRecipient : class
        where TMessage : class
        => WeakReferenceMessenger.Default.Unregister<TMessage>(recipient);
}

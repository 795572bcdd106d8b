/// <summary>
/// Envelope states: NotFinish zero, Received one, Complete two, Finished three.
/// </summary>
public enum EnvelopeState
{
    NotFinish,
    Received,
    Complete,
    Finished
}

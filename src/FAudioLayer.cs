/// <summary>
/// Sound layers. The numeric value indexes FMainAudioController.layerPrototypes and the name makes
/// the "LYS_" volume pref key.
/// </summary>
public enum FAudioLayer
{
    Engines,
    Effects,
    GUI,
    Ambiental,
    Wind,
    DirectWind,
    Voip,
    AiEngines,
    ServoMotors,
    Music
}

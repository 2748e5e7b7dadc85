/*
 * Asset grouping the game's databases, reached through a lazily loaded singleton.
 */
using Slate;
using Fentaza.Dreamscapes.Environment.Cinematic;
using UnityEngine;

[CreateAssetMenu(fileName = "DatabaseReference", menuName = "Dreamscapes/Create DatabaseReference")]
public class DatabaseReference : ScriptableObject
{


    public QuestDatabase questDatabase;
    public DecorationDatabase decorationDatabase;
    public ParticleDatabase particleDatabase;
    public EnvironmentCinematicDatabase environmentCinematicDatabase;
    
    static DatabaseReference instance;
    /// <summary>
    /// Loads the asset named DatabaseReference from Resources on first use. If it is missing, an
    /// error is logged and null returned, and the load is retried on the next access.
    /// </summary>
    public static DatabaseReference Instance
    {
        get
        {
            if (instance == null)
                instance = Resources.Load<DatabaseReference>("DatabaseReference");

            if (instance == null)
                Debug.LogError("Database reference not found. please create it and place it under Editor/Resources Folder");

            return instance;
        }
    }

}

using UnityEngine;

static class MusicMakerScene
{
    public static void Build()
    {
    }
}

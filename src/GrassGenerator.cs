using UnityEngine;

/// <summary>
/// Fills a grid of floor cells with grass prefabs, one per cell, spaced by _scale.
/// </summary>
public class GrassGenerator : MonoBehaviour
{
    [SerializeField] private Vector2 _floorSize; 

    [SerializeField] private GameObject[] _grassPrefabs;

    [SerializeField] private float _scale;

    private void Start()
    {
        GenerateGrass();
    }

    GameObject GenerateGrassPatch(int index)
    {
        return Instantiate(_grassPrefabs[index]);
    }

    public void GenerateGrass()
    {
        //generate the grass area
        for (int i = -1 * (int)(_floorSize.x / 2); i < _floorSize.x/2; i++)
        {
            for (int j = -1 * (int)(_floorSize.y / 2); j < _floorSize.y/2; j++)
            {
                //the probability of generating a grass patch is 2/3 
                //so if that happens just add one of the initial patches
                int index = Random.Range(0, 3) < 2 ? 0 : Random.Range(1, _grassPrefabs.Length);
                GameObject grassArea = GenerateGrassPatch(index);
                
                grassArea.transform.parent = this.transform;

                grassArea.transform.localPosition = new Vector3(i*_scale, 0, j* _scale);
                grassArea.transform.localScale = new Vector3(_scale, _scale, _scale);
            }
        }
    }

}

/*
 * Builds XML orbit entries from the children of a preview map and writes them to the log. Start
 * first collects the environment and enemy prefab names from GeneralData. Each child is then
 * matched by name against those lists, and its position, scale and angle are formatted into orbit
 * strings.
 */
using System.Collections.Generic;
using UnityEngine;

public class GetXmlFromMap : MonoBehaviour
{
    public Transform mapPreview;
    public float speedBackGround;
    public float pointYStart;
    string fomat_environment = "<orbit id=\"{0}\" timestart=\"{1}\" >\n<environment id=\"{2}\" startScaleX=\"{3}\" startScaleY=\"{4}\" startAngle=\"{5}\"/>\n</orbit>\n";
    string fomat_enemy = "<orbit id=\"{0}\" timestart=\"{1}\" >\n<enemy id=\"{2}\" />\n</orbit>\n";

    List<string> listname_environment = new List<string>();
    List<string> listname_enemy = new List<string>();
    // Start is called before the first frame update
    void Start()
    {
        for (int i = 0; i < GeneralData.instance.ListEnvironmentPrefabs.Count; i++)
        {
            listname_environment.Add(GeneralData.instance.ListEnvironmentPrefabs[i].name);
        }

        for (int i = 0; i < GeneralData.instance.ListEnemyPrefabs.Count; i++)
        {
            listname_enemy.Add(GeneralData.instance.ListEnemyPrefabs[i].name);
        }
        importDataFormGameobject(mapPreview);
    }
    
    void exportDataToString(DataXMl.EnviromentData data)
    {

    }
    void importDataFormGameobject(Transform map)
    {
        string sw = string.Empty;
        for (int i = 0; i < map.childCount; i ++)
        {
            DataXMl.EnviromentData  data = new DataXMl.EnviromentData();
            int timestart = 0;
            float posY = 0;
            Transform cTransform = map.GetChild(i);
            string _name = cTransform.name;
            // A name like "Rock (1)" is cut at its first space to "Rock"; a name starting with a
            // space is kept whole because IndexOf returns 0.
            if (cTransform.name.IndexOf(" ") > 0)
            {
                _name = _name.Substring(0,cTransform.name.IndexOf(" "));
            }
            data.id = listname_environment.IndexOf(_name);
            //timestart
            timestart = Mathf.RoundToInt((cTransform.localPosition.x + 3) *  5);
            timestart = Mathf.Clamp(timestart, 0, 30);
            // Example: a Y of 10 with pointYStart 2 and speedBackGround 4 gives 2.
            posY = (cTransform.localPosition.y - pointYStart) / speedBackGround;

            if (data.id >= 0)
            {
                data.startScaleX = cTransform.localScale.x;
                data.startScaleY = cTransform.localScale.y;
                data.startAngle =  cTransform.eulerAngles.z;
                // Arguments fill the placeholders in order, so timestart goes into the orbit id
                // attribute and posY into the timestart attribute.
                sw += string.Format(fomat_environment, timestart, posY, data.id, data.startScaleX, data.startScaleY, data.startAngle);
            }

            DataXMl.EnemyData eData = new DataXMl.EnemyData();
            // A child whose name is in both lists produces both an environment entry and an enemy
            // entry.
            eData.id = listname_enemy.IndexOf(_name);
            if (eData.id >= 0)
            {
                sw += string.Format(fomat_enemy, timestart, posY, eData.id);
            }
        }
        Debug.Log(sw);
    }

}

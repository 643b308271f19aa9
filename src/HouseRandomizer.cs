/*
 * Turns on one randomly chosen variant of each house part and turns off the rest. For each part
 * keyword it scans this object's direct children, deactivates every child whose name contains the
 * keyword, then reactivates one of them at random. All houses share one static generator, created
 * by whichever house starts first.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class HouseRandomizer : MonoBehaviour
{
    private static System.Random s_rand;

    private void Start()
    {
        if (s_rand == null)
        {
            s_rand = new System.Random();
        }

        chooseOne("base");
        chooseOne("door");
        chooseOne("fence");
        chooseOne("garage");
        chooseOne("windowsa");
        chooseOne("windowsb");

    }

    private void chooseOne(string componnentType)
    {
        List<GameObject> allOfType = new List<GameObject>();
        for (int i = 0; i < transform.childCount; i++)
        {
            GameObject gameObject = transform.GetChild(i).gameObject;
            // Contains matches anywhere in the name, so a child counts for every keyword that
            // appears inside its name.
            if (gameObject.name.Contains(componnentType))
            {
                allOfType.Add(gameObject);
            }
        }

        foreach (var gameObject in allOfType)
        {
            gameObject.SetActive(false);
        }

        // Each keyword needs at least one matching child. With none, Next(0) returns 0 and
        // indexing the empty list throws.
        int randomIndex = s_rand.Next(allOfType.Count);
        GameObject gameobjectToBeChosenOne = allOfType[randomIndex];
        gameobjectToBeChosenOne.SetActive(true);

    }

    // Update is called once per frame
    void Update()
    {

    }


}

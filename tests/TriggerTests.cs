/*
 * Builds small scenes to check that a trigger volume passes a bike's entry on to its linked
 * object, and that the game's enemy and end-goal triggers act on the player. The first test moves
 * a tagged Bike into three trigger boxes, each linked through m_ITriggerable to a meteor, a mover
 * or a lamp, and checks each reaction. The second test adds an EnemyTrigger object to the game
 * scene, then an EndGoal box around the player.
 */
using System.Collections.Generic;
using StandIn;
using UnityEngine;
using Xunit;

/// <summary>ColliderTrigger and what it sets off, and the enemy trigger.</summary>
public class TriggerTests : SceneTest
{
    [Fact]
    public void BikeEnteringTriggersDropsMeteorStartsMoverAndLightsLight()
    {
        MeteorBehaviour meteor = null;
        MoveThroughTargetList mover = null;
        Renderer lamp = null;
        var lit = new Material();
        Launch(() =>
        {
            GameObject bike = Make("Bike", 0f, 0f, -2f, "Bike");
            // Moving at 2 units a second from z = -2, the bike's box first overlaps the 1-unit
            // triggers at z = -1, after 0.5 s, so the 0.25 s check sees nothing fired and the 0.75
            // s check sees all three.
            bike.AddComponent<Rigidbody>().velocity = new Vector3(0f, 0f, 2f);
            Box(bike);
            GameObject rock = Make("Meteor", 10f, 0f, 0f);
            rock.AddComponent<Renderer>();
            meteor = rock.AddComponent<MeteorBehaviour>();
            meteor.m_SmokeTrail = Make("Smoke", parent: rock).AddComponent<ParticleSystem>();
            meteor.m_Fire = Make("Fire", parent: rock).AddComponent<ParticleSystem>();
            meteor.m_Explosion = Make("Explosion", parent: rock).AddComponent<ParticleSystem>();
            mover = Make("Mover", 0f, 0f, 20f).AddComponent<MoveThroughTargetList>();
            // m_RequiresTrigger keeps the mover still until its trigger fires; it then moves to
            // the single point at x = 5.
            mover.m_RequiresTrigger = true;
            mover.m_Targets = new List<GameObject> { Make("Point", 5f, 0f, 20f) };
            lamp = Make("Lamp", -10f).AddComponent<Renderer>();
            lamp.material = new Material();
            lamp.gameObject.AddComponent<LightBehaviour>().m_LightingOnMaterial = lit;
            foreach (GameObject target in new[] { rock, mover.gameObject, lamp.gameObject })
            {
                // All three triggers sit at the origin, so the one bike entry sets off all of
                // them.
                Box(Make("Trigger", 0f, 0f, 0f), 1f, true).gameObject.AddComponent<ColliderTrigger>().m_ITriggerable = target;
            }
        });
        Run(0.25f);
        Assert.False(meteor.enabled);
        Assert.Equal(0f, mover.transform.position.x);

        Run(0.5f);
        Assert.True(meteor.transform.position.y > 20f);
        Assert.Same(lit, lamp.material);
        Run(6f);
        // The meteor ends within 0.1 of where it was placed, with explosion and fire playing and
        // smoke stopped.
        Assert.True(Vector3.Distance(new Vector3(10f, 0f, 0f), meteor.transform.position) <= 0.1f);
        Assert.True(meteor.m_Explosion.isPlaying && meteor.m_Fire.isPlaying && !meteor.m_SmokeTrail.isPlaying);
        Assert.Equal(5f, mover.transform.position.x, 3);
    }

    [Fact]
    public void EnemyTriggerChasesThePlayerAndEndGoalReloadsTheScene()
    {
        LaunchGame();
        Run(0.1f);
        GameObject enemy = Make("Enemy", 0f, 0.5f, 4f, "EnemyTrigger");
        Box(enemy, 10f, true);
        enemy.AddComponent<MoveTowardsTrigger>().m_Speed = 2f;
        Run(1f);
        var player = Find<SnowMobileBehaviour>();
        // With m_Speed 2, the enemy is about 2 units from the player after one second.
        Assert.InRange(Vector3.Distance(player.transform.position, enemy.transform.position), 1.9f, 2.1f);

        Box(Make("End", 0f, 0.5f, 0f, "EndGoal"), 2f, true);
        Host.Frame(Step);
        Assert.NotSame(player, Find<SnowMobileBehaviour>());
        // The reload destroys the old objects, so the enemy reference compares false under Unity's
        // destroyed-object check.
        Assert.False(enemy);
    }
}

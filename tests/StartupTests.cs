/*
 * Builds only the startup object on a first run and steps one frame, then checks the defaults: one
 * bootup, ball1 owned, equipped and current, a gift due in 170 to 181 seconds, and English texts.
 */
using System;
using LORVIVIO.Economy;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class StartupTests : GameTest
    {
        [Fact]
        public void FirstRunWakesWithBall1TheGiftAndEnglish()
        {
            Engine.Build(() =>
            {
                new GameObject("SoomlaStart").AddComponent<SoomlaStart>();
            });
            Engine.Step(1 / 60f);

            Assert.Equal(1, SoomlaStart.GetGameBootups());
            Assert.Equal(1, Economy.GetItemBalance("ball1"));
            Assert.True(Economy.IsItemEquipped("ball1"));
            Assert.Equal("ball1", SoomlaStart.GetCurrentSkinID());
            double wait = (SoomlaStart.NextGiftTime() - DateTime.Now).TotalSeconds;
            Assert.InRange(wait, 170, 181);
            Assert.Equal("best", SoomlaStart.languageManager.GetTextValue("Best"));
        }
    }
}

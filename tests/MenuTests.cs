/*
 * Runs the Intro, Logo, Menu and End scenes through the Play helpers and checks their controls and
 * saved choices. Scene changes are asserted after a Load and usually at least one frame. Printed
 * captures console output, in which sounds appear as bracketed lines.
 */
using System.IO.Ports;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using Xunit;

public class MenuTests : Play
{
    [Fact]
    public void IntroGoesOnToTheMenu()
    {
        Load("Intro");
        Frames(1);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void PortListFallsBackToTheFirstPortAndSavesTheChoice()
    {
        // The saved index 9 lies beyond the port list, so the menu must fall back to the first
        // port.
        PlayerPrefs.SetInt("SelectedPort", 9);
        Load("Menu");
        Frames(1);
        string[] ports = SerialPort.GetPortNames();
        // This test needs the machine to list at least one serial port.
        Assert.NotEmpty(ports);
        Assert.Equal(ports, Program.Port.options.Select(o => o.text));
        var com = GameObject.FindGameObjectWithTag("COM").GetComponent<ComScript>();
        Assert.Equal(ports[0], com.selectedPort);
        // Saving writes the index of the chosen port, here 0.
        com.SetSelectedPort();
        Assert.Equal(0, PlayerPrefs.GetInt("SelectedPort"));
    }

    [Fact]
    public void DifficultyStartsAt70AndIsRememberedForTheNextRun()
    {
        Load("Menu");
        Assert.Equal("Difficulty:70", Program.Difficulty.GetComponent<DifficultySlider>().text.text);
        Program.Difficulty.value = 45;
        // Engine.Reset alone, unlike NewRun, keeps the same working folder, and the slider must
        // come back as 45, not 70.
        Engine.Reset();
        Load("Menu");
        Assert.Equal(45, Program.Difficulty.value);
        Assert.Equal("Difficulty:45", Program.Difficulty.GetComponent<DifficultySlider>().text.text);
    }

    [Fact]
    public void PlayButtonClicksAndOpensTheGameAndExitQuits()
    {
        Load("Menu");
        string printed = Printed(() =>
        {
            Program.Menu.ClickSound();
            Program.Menu.Play("Game");
            Frames(1);
        });
        Assert.Contains("[sound click]", printed);
        Assert.Equal("Game", Scene);
        Load("Menu");
        Program.Menu.Exit();
        // Exit only sets Application.quitRequested, which the test reads.
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void ComObjectIsKeptAndItsDuplicateDestroyed()
    {
        Load("Menu");
        GameObject com = GameObject.FindGameObjectWithTag("COM");
        Load("Game");
        Load("Menu");
        Frames(1);
        // After a return to Menu, one frame leaves exactly the first COM object, so the copy that
        // came with the new load is removed.
        Assert.Equal(new[] { com }, GameObject.FindGameObjectsWithTag("COM"));
    }

    [Fact]
    public void GamepadFocusesTheFirstButtonAfterASceneLoad()
    {
        // NewRun clears Gamepad.current, so a gamepad has to be connected before the load for
        // focus to be set.
        Gamepad.current = new Gamepad();
        Load("Menu");
        Frames(10);
        Assert.Equal("Play", EventSystem.current.currentSelectedGameObject.name);
        Load("End");
        Frames(10);
        Assert.Equal("Again", EventSystem.current.currentSelectedGameObject.name);
    }

    [Fact]
    public void EndScreenButtonsPlayAgainOrGoToTheMenu()
    {
        Load("End");
        Program.End.Play("Game");
        Frames(1);
        Assert.Equal("Game", Scene);
        Load("End");
        Program.End.Exit();
        Frames(1);
        Assert.Equal("Menu", Scene);
    }

    [Fact]
    public void LogoIsColouredPlaysItsSoundAndGoesOnToTheMenu()
    {
        string printed = Printed(() =>
        {
            Load("Logo");
            Frames(1);
        });
        Assert.Contains("[sound logo]", printed);
        Assert.Equal(Program.Logo.backgroundCol, Program.Logo.transform.Find("Bckg").GetComponent<UnityEngine.UI.Image>().color);
        Assert.Equal(Program.Logo.foregroundCol, Program.Logo.transform.Find("Foreground").GetComponent<UnityEngine.UI.Image>().color);
        // The logo image takes the sprite's size, as SetNativeSize does.
        Assert.Equal(Program.Logo.logo.size, Program.Logo.transform.Find("Logo").GetComponent<UnityEngine.UI.Image>().sizeDelta);
        // After 120 frames the logo hands over to the Menu scene.
        Frames(120);
        Assert.Equal("Menu", Scene);
    }
}

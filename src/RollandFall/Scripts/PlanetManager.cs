/*
 * Generates and tracks the chain of planets and atoms. Init places the first planet 3.5 units
 * under the player. NewPlanet plans a 45° jump from the newest planet and puts the next planet and
 * four atoms on that arc. Each Update lands the player on the newest planet and collects nearby
 * atoms. Trajectory is the constant-gravity parabola shared by placement, lookup and debug
 * drawing.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;

public class Trajectory
{
	public Vector2 start, velocity, gravity;

	public Trajectory(Vector2 start, Vector2 velocity, Vector2 gravity){
		this.start = start;
		this.velocity = velocity;
		this.gravity = gravity;
	}

	public Vector2 PointAt(float t){
		return start + velocity * t + gravity * (0.5f * t * t);
	}

	public Vector2 HighestPoint(){
		// The apex is at time -vy/gy, clamped to 0 when the jump already heads down; for vy 6.36
		// and gravity -9.81 that is about 0.65 s.
		return PointAt(Mathf.Max(0f, -velocity.y / gravity.y));
	}
}

public class PlanetManager
{
	private Sprite[] planetSprites;
	private Sprite[] atomSprites;
	private Player player;
	private List<Planet> planets = new List<Planet>();
	private List<Atom> atoms = new List<Atom>();
	/// <summary>
	/// Each trajectory is keyed by the planet the jump leaves from.
	/// </summary>
	private Dictionary<Planet, Trajectory> trajectories = new Dictionary<Planet, Trajectory>();

	public PlanetManager(Sprite[] planets, Sprite[] atoms){
		this.planetSprites = planets;
		this.atomSprites = atoms;
	}

	public void Init(Player _player){
		this.player = _player;
		AddPlanet((Vector2)_player.transform.position - new Vector2(0, 3.5f), 1.5f);
	}

	public void NewPlanet(){
		Planet last = NextPlanet();
		// The jump leaves the rim at 45°, so with jumpSpeed 9 the velocity is about (6.36, 6.36).
		Vector2 upperRight = new Vector2(1, 1).normalized;
		Trajectory jump = new Trajectory(last.GetPosition() + upperRight * last.radius, upperRight * player.jumpSpeed, Physics2D.gravity);
		this.trajectories[last] = jump;
		// The flight lasts 1.0 to 1.3 s; at 1 s the next planet sits (6.36, 1.46) from the launch
		// point.
		float landing = Random.Range(1.0f, 1.3f);
		AddPlanet(jump.PointAt(landing), Random.Range(0.8f, 1.5f));
		// The atoms sit at 1/5 to 4/5 of the flight time; for a 1.2 s flight that is 0.24, 0.48,
		// 0.72 and 0.96 s.
		for(int i = 1; i <= 4; i++){
			Atom atom = new GameObject("Atom", typeof(SpriteRenderer), typeof(Atom)).GetComponent<Atom>();
			// Roughly one atom in five is Special, worth 5 instead of 1; the sprite is picked by
			// the enum value, so atomSprites needs at least two entries.
			atom.type = Random.value < 0.2f ? AtomType.Special : AtomType.Normal;
			atom.value = atom.type == AtomType.Special ? 5 : 1;
			atom.GetComponent<SpriteRenderer>().sprite = atomSprites[(int)atom.type];
			atom.transform.position = jump.PointAt(landing * i / 5f);
			this.atoms.Add(atom);
		}
	}

	private void AddPlanet(Vector2 position, float radius){
		Planet planet = new GameObject("Planet", typeof(SpriteRenderer), typeof(Planet)).GetComponent<Planet>();
		planet.GetComponent<SpriteRenderer>().sprite = planetSprites[Random.Range(0, planetSprites.Length)];
		planet.transform.position = position;
		planet.radius = radius;
		this.planets.Add(planet);
	}

	public void Update(){
		Planet next = NextPlanet();
		// Only the newest planet is tested, and landing needs the player closer than its radius.
		if(Vector2.Distance(player.transform.position, next.GetPosition()) < next.radius){
			player.Land(next);
		}
		foreach(Atom atom in this.atoms){
			// Atoms stay in the list until their 0.5 s tween ends, so the collected flag is what
			// the code checks to skip them meanwhile.
			if(!atom.collected && Vector2.Distance(player.transform.position, atom.transform.position) < 0.6f){
				Game.instance.ProcessAtom(atom);
				atom.transform.DOMove(Game.instance.AtomsTweenTarget, 0.5f).OnComplete(() => {this.atoms.Remove(atom); Object.Destroy(atom.gameObject);});
			}
		}
	}

	public Planet ClosestPlanet(Vector2 position){
		// Returns null when there are no planets.
		return this.planets.OrderBy(p => Vector2.Distance(p.GetPosition(), position)).FirstOrDefault();
	}

	public Planet NextPlanet(){
		// The planet added last is the next landing target; it is null when the list is empty.
		return this.planets.LastOrDefault();
	}

	public Trajectory GetTrajectory(Planet planet){
		Trajectory jump;
		// Gives null for a planet with no planned jump, such as the newest one.
		return this.trajectories.TryGetValue(planet, out jump) ? jump : null;
	}

	public void CleanUp(){
		foreach(Planet planet in this.planets){
			Object.Destroy(planet.gameObject);
		}
		foreach(Atom atom in this.atoms){
			Object.Destroy(atom.gameObject);
		}
	}

	public void Draw(){
		foreach(Trajectory jump in this.trajectories.Values){
			// The segments span the 1.3 s longest flight in 0.1 s steps.
			for(float t = 0f; t < 1.3f; t += 0.1f){
				Debug.DrawLine(jump.PointAt(t), jump.PointAt(t + 0.1f));
			}
		}
	}
}

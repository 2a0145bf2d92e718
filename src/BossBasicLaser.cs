/*
 * A boss laser that stays hidden until spawned, then runs as a chain of state methods held in
 * _laserState, which Update calls with globally scaled time. Spawn shows the object, resets its
 * visuals and starts ActivateOrb, which fades in and grows the orb. ActivateLaser then waits out
 * the activation time, widens the beam, sizes the box collider, enables it and raises OnActivated.
 * ActiveLaser only ticks an optional lifetime timer whose callback calls Unspawn. Unspawn switches
 * to DeactivateLaser and then DeactivateOrb, which shrink and fade the parts before the object is
 * hidden again. Contact with an object tagged Player calls Player.Hit.
 */
using UnityEngine;

public class BossBasicLaser : MonoBehaviour {
    /// <summary>
    /// Beam height at the start of the orb phase; ActivateOrb widens it from here to 15.
    /// </summary>
    protected const float LASER_INITIAL_WIDTH = 5f;
    protected const float LASER_ORIGINAL_WIDTH = 80f;

    #region Transforms functions
        /// <summary>
        /// Cached in Awake; the Position, Rotation and Scale accessors read and write it, so they
        /// need Awake to have run first.
        /// </summary>
        private Transform m_cachedTransform;
        
        protected GameObject m_cachedGameobject;
        public GameObject GO
        {
            get { return m_cachedGameobject; }
            set { m_cachedGameobject = value; }
        }
        
        /// <summary>
        /// Reused buffer so the setter can change x and y while keeping the transform's current z.
        /// </summary>
        private Vector3 m_position = Vector3.zero;
        public Vector2 Position
        {
            get { return m_cachedTransform.localPosition; }
            set 
            {
                m_position.x = value.x;
                m_position.y = value.y;
                m_position.z = m_cachedTransform.localPosition.z;
                
                m_cachedTransform.localPosition = m_position;
            }
        }
        
        /// <summary>
        /// Reused buffer; the setter changes only the z angle and keeps the current x and y Euler
        /// angles.
        /// </summary>
        private Vector3 m_rotation = Vector3.zero;
        public float Rotation
        {
            get { return m_cachedTransform.localEulerAngles.z; }
            set 
            {
                m_rotation.x = m_cachedTransform.localEulerAngles.x;
                m_rotation.y = m_cachedTransform.localEulerAngles.y;
                m_rotation.z = value;
                
                m_cachedTransform.localEulerAngles = m_rotation;
            }
        }
        
        /// <summary>
        /// Reused buffer; the setter replaces x and y scale and keeps the current z scale.
        /// </summary>
        private Vector3 m_scale = Vector3.zero;
        public Vector2 Scale
        {
            get { return m_cachedTransform.localScale; }
            set {
                m_scale.x = value.x;
                m_scale.y = value.y;
                m_scale.z = m_cachedTransform.localScale.z;
                
                m_cachedTransform.localScale = m_scale;
            }
        }
    #endregion

    //Shared variables
        protected BossLaserDelegate _onActivated;
        public BossLaserDelegate OnActivated 
        {
            get { return _onActivated; }
            set { _onActivated = value; }
        }
        
        /// <summary>
        /// True only from the end of ActivateLaser until the next Unspawn or Spawn, the same window
        /// in which the collider is enabled.
        /// </summary>
        protected bool _isActive;
        public bool IsActive { get { return _isActive; } }

    //State machine
        protected StateMachine _laserState;

    //Skill related
        public SpriteControllerTK2D LaserBullet;
        public SpriteControllerTK2D LaserOrb;
            
        /// <summary>
        /// Taken from LaserBullet in Awake; its dimensions are the beam's length (x) and height
        /// (y), read and written through LaserSize.
        /// </summary>
        private tk2dSlicedSprite m_sliceSprite;
        private AFCollider m_collider;
        private BoxCollider m_boxCollider;
        
        /// <summary>
        /// Set only by the Spawn overloads that take activeTime; null means the laser stays on
        /// until Unspawn is called.
        /// </summary>
        private Timer _activeTimer;
        
        public Vector2 LaserSize
        {
            get { return m_sliceSprite.dimensions; }
            set { m_sliceSprite.dimensions = value; }
        }
        
        protected LaserColors _color;

    #region Updated variables
        /// <summary>
        /// Last beam height and orb scale reached while activating; the deactivate states shrink
        /// from these values, so an early Unspawn does not jump in size.
        /// </summary>
        protected float _currentLaserWidth;
        protected float _currentOrbWidth;
        
        /// <summary>
        /// Countdown set by Spawn; it only starts ticking once ActivateOrb has handed over to
        /// ActivateLaser.
        /// </summary>
        protected float _laserActivationTimeRemaining;
        
        /// <summary>
        /// Progress of the current transition, from 0 towards 1; each state resets it to 0 when it
        /// hands over.
        /// </summary>
        protected float _easePercentage;
        protected float _activateDuration;
        protected float _deactivateDuration;
        
        /// <summary>
        /// _isActivating is true from Spawn until the beam is fully on, and it decides how fast
        /// Unspawn retracts; _isDeactivating blocks repeated Unspawn calls.
        /// </summary>
        protected bool _isActivating;
        protected bool _isDeactivating;
    #endregion
    
    //Monobehaviours--------------------------
        protected virtual void Awake()
        {
            m_cachedGameobject = gameObject;
            m_cachedTransform = transform;
            // Hidden from the start, so an instance made by LoadInstance stays invisible until
            // Spawn shows it.
            m_cachedGameobject.SetActive(false);
            m_sliceSprite = LaserBullet.GetComponent<tk2dSlicedSprite>();
            m_collider = LaserBullet.GetComponent<AFCollider>();
            m_collider.Owner = this;
            // Collisions from the beam's collider are routed to collide, with this laser as owner.
            m_collider.onEnter = collide;

            TimeManager.RegisterPausedComponent(this);
        }
        
        protected virtual void Update()
        {
            // The global speed is applied here once, so each state receives already scaled time.
            float deltaTime = Time.deltaTime * TimeManager.GlobalSpeedMultiplier;
            
            // A null state means the laser has finished or never started, so nothing is updated.
            if (_laserState != null)
                _laserState(deltaTime);
        }
    
    //Initialize method------------------------------
        protected virtual void Initalize()
        {
            // Orb and beam start fully transparent; ActivateOrb fades them in.
            LaserOrb.Alpha = 0f;
            LaserOrb.Size = Vector2.one;
            LaserBullet.Alpha = 0f;
            
            m_boxCollider = m_collider.Coll as BoxCollider;
            // Collapses the collider to a 1 by 1 box at x 0 and disables it, so a reused laser
            // cannot hit before ActivateLaser resizes it and switches it on.
            m_boxCollider.center = new Vector3(0, m_boxCollider.center.y, m_boxCollider.center.z);
            m_boxCollider.size = new Vector3(1, 1, m_boxCollider.size.z);
            m_boxCollider.enabled = false;
        }
        
        protected virtual void OnCreateObject()
        {
            // Runs at the end of Spawn, so it also restores the deactivate time that Unspawn may
            // have cut to 0.25 on a previous use. At 0.5 seconds and 60 frames per second, a
            // transition takes about 30 frames.
            _activateDuration = 0.5f;
            _deactivateDuration = 0.5f;
        }
        
        protected virtual void OnDestroyObject()
        {
            m_boxCollider.enabled = false;
        }
        public virtual void Spawn(Vector2 position, float rotation, float length, float activationTime, LaserColors color) {
            // Ignored while the laser is still showing, including while it is retracting.
            if (m_cachedGameobject.activeInHierarchy)
                return;
                
            m_cachedGameobject.SetActive(true);
            
            Initalize();
            
            Position = position;
            Rotation = rotation;
            // The beam starts 1 unit high; ActivateOrb overwrites the height on its first frame.
            LaserSize = new Vector2(length, 1);
            
            _laserActivationTimeRemaining = activationTime;
            
            // Sprite ids follow the colour's enum value: for a colour whose value is 0, the beam
            // uses id 2 and the orb uses id 1.
            LaserBullet.Sprite.spriteId = (int) color + 2;
            LaserOrb.Sprite.spriteId = (int) color + 1;
            
            _laserState = ActivateOrb;
            _isActivating = true;
            _isDeactivating = false;
            
            _easePercentage = 0f;
        
            _color = color;
            
            // Cleared here, which is why the timed overloads create their timer only after calling
            // this overload.
            _activeTimer = null;
            
            _isActive = false;
            
            OnCreateObject();
        }
        public virtual void Spawn(float scale, Vector2 position, float rotation, float length, float activationTime, LaserColors color) {
            // Checked before delegating, so no scale is applied to a laser that is still showing.
            if (m_cachedGameobject.activeInHierarchy)
                return;
            
            Spawn(position, rotation, length, activationTime, color);
            // Uniform scale of the whole laser; for example, 0.5 gives (0.5, 0.5) and keeps z.
            Scale = Vector2.one * scale;
        }
    
        public virtual void Spawn(Vector2 position, float rotation, float length, float activationTime, LaserColors color, float activeTime) {
            if (m_cachedGameobject.activeInHierarchy)
                return;
                
            Spawn(position, rotation, length, activationTime, color);
            
            // The timer only advances in ActiveLaser, so activeTime counts from the moment the
            // beam is fully on, not from the spawn.
            _activeTimer = new Timer(activeTime, delegate(){
                Unspawn();
            });
            
            _activeTimer.Start();
        }
        public virtual void Spawn(float scale, Vector2 position, float rotation, float length, float activationTime, LaserColors color, float activeTime) {
            if (m_cachedGameobject.activeInHierarchy)
                return;
            
            Spawn(scale, position, rotation, length, activationTime, color);
            
            // As in the overload above, the timer is built after the base Spawn clears
            // _activeTimer, and it counts only once the beam is active.
            _activeTimer = new Timer(activeTime, delegate(){
                Unspawn();
            });
            
            _activeTimer.Start();
        }
        
        public virtual void Unspawn()
        {
            // Does nothing if the laser is hidden or already retracting, so a second call, such as
            // from the timer after an outside call, has no extra effect.
            if (!m_cachedGameobject.activeInHierarchy || _isDeactivating)
                return;
                
            _isDeactivating = true;
                
            // When cut short during activation, the retract runs in half the usual 0.5 seconds.
            if (_isActivating)
            {
                _deactivateDuration = 0.25f;
            }
            
            _easePercentage = 0f;
            
            _isActive = false;
            
            // The collider goes off at once, while the beam is still visibly retracting.
            _laserState = DeactivateLaser;
            
            m_boxCollider.enabled = false;
        }
    
    //Load Prefab------------------------------
        public static BossBasicLaser LoadInstance(string name)
        {
            // Loads the prefab of the given name under the BossBullet resources folder and returns
            // its BossBasicLaser component; the instance stays hidden because Awake deactivates
            // it.
            GameObject go = Instantiate(Resources.Load("Prefabs/GamePlay/BossBullet/" + name)) as GameObject;
            
            return go.GetComponent<BossBasicLaser>();
        }
        
    //State methods--------------------------------
        protected virtual void ActivateOrb(float deltaTime)
        {
            // The test comes before the increment, so the hand-over to ActivateLaser happens on
            // the frame after progress passes 1.
            if (_easePercentage < 1)
            {
                // With the 0.5 second duration and a 0.1 second frame, progress grows by 0.2 per
                // frame and reaches 1 after five frames.
                _easePercentage += deltaTime / _activateDuration;
                
                float easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Sine);
                
                // The orb grows from 0.02 to full scale and the beam from 5 to 15 units high, both
                // with a sine ease-out, while alpha follows a linear curve.
                float currentOrbWidth = MathHelper.Lerp(0.02f, 1, easedAlpha);
                LaserOrb.Scale = new Vector2(currentOrbWidth, currentOrbWidth);
                
                float currentLaserWidth = MathHelper.Lerp(LASER_INITIAL_WIDTH, 15, easedAlpha);
                LaserSize = new Vector2(LaserSize.x, currentLaserWidth);
                
                easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Linear);
                float currentAlpha = MathHelper.Lerp(0, 1, easedAlpha);
                LaserOrb.Alpha = currentAlpha;
                LaserBullet.Alpha = currentAlpha;
                
                _currentLaserWidth = currentLaserWidth;
                _currentOrbWidth = currentOrbWidth;
            }
            else
            {
                // Leaves both parts fully opaque for the later phases.
                LaserOrb.Alpha = 1;
                LaserBullet.Alpha = 1;
                _easePercentage = 0f;
                _laserState = ActivateLaser;
            }
        }
        
        protected virtual void ActivateLaser(float deltaTime)
        {
            // Counts down every frame; nothing visible happens until it reaches 0.
            _laserActivationTimeRemaining -= deltaTime;
            
            if (_laserActivationTimeRemaining <= 0)
            {
                if (_easePercentage < 1)
                {
                    _easePercentage += deltaTime / _activateDuration;
                    
                    float easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Sine);
                    // Beam height grows from 15 to 80 units.
                    float currentLaserWidth = MathHelper.Lerp(15, 80, easedAlpha);
                    LaserSize = new Vector2(LaserSize.x, currentLaserWidth);
                    
                    // The collider is centred half a beam length behind the origin and spans the
                    // length less 100, at half the beam height. For example, length 600 and height
                    // 80 give centre x -300 and a 500 by 40 box. It stays disabled until the else
                    // branch.
                    m_boxCollider.center = new Vector3(-LaserSize.x / 2, m_boxCollider.center.y, m_boxCollider.center.z);
                    m_boxCollider.size = new Vector3(LaserSize.x - 100, LaserSize.y / 2, m_boxCollider.size.z);
                    
                    _currentLaserWidth = currentLaserWidth;
                }
                else
                {
                    _easePercentage = 0f;
                    // The beam is fully on: the collider is enabled, Unspawn will now use the
                    // normal retract time, and OnActivated receives this laser.
                    m_boxCollider.enabled = true;
                    _isActivating = false;
                    _laserState = ActiveLaser;
                    _isActive = true;
                    
                    if(_onActivated != null)
                        _onActivated(this);
                }
            }
        }
        
        protected virtual void ActiveLaser(float deltaTime)
        {
            // Only the timed Spawn overloads set a timer; otherwise the laser stays in this state
            // until Unspawn.
            if (_activeTimer != null)
                _activeTimer.Update(deltaTime);
        }
        
        protected virtual void DeactivateLaser(float deltaTime)
        {
            if (_easePercentage < 1)
            {
                _easePercentage += deltaTime / _deactivateDuration;
                
                float easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Sine);
                // Height shrinks from whatever the activation reached down to 1 while only the
                // beam fades out; the orb stays until DeactivateOrb.
                float currentLaserWidth = MathHelper.Lerp(_currentLaserWidth, 1, easedAlpha);
                LaserSize = new Vector2(LaserSize.x, currentLaserWidth);
                
                easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Linear);
                float currentAlpha = MathHelper.Lerp(1, 0, easedAlpha);
                
                LaserBullet.Alpha = currentAlpha;
            }
            else
            {
                _easePercentage = 0f;            
                _laserState = DeactivateOrb;
            }
        }
        
        protected virtual void DeactivateOrb(float deltaTime)
        {
            if (_easePercentage < 1)
            {
                _easePercentage += deltaTime / _deactivateDuration;
                
                float easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Sine);
                
                // The orb shrinks from its last scale to 0.02 while it fades out.
                float currentOrbWidth = MathHelper.Lerp(_currentOrbWidth, 0.02f, easedAlpha);
                LaserOrb.Scale = new Vector2(currentOrbWidth, currentOrbWidth);
                
                easedAlpha = Easing.EaseOut(_easePercentage, EasingType.Linear);
                float currentAlpha = MathHelper.Lerp(1, 0, easedAlpha);
                LaserOrb.Alpha = currentAlpha;
            }
            else
            {
                // Clearing the state first stops Update; OnDestroyObject disables the collider and
                // the object is hidden, ready for another Spawn.
                _laserState = null;
                OnDestroyObject();
                m_cachedGameobject.SetActive(false);
            }
        }
    
    //Collider delegate function--------------------------
        public virtual void collide(MonoBehaviour owner, MonoBehaviour collisionObject)
        {
            // Only objects tagged Player are affected, and the laser is not removed on contact.
            if (collisionObject.tag == "Player")
            {
                Player.Hit();
            }
        }
}

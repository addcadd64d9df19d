/// <summary>
/// What a store entry is paid with: Coin is gold, Gem is the premium currency (金水), RMB is real money.
/// </summary>
public enum CurrencyType {
    None = 0,
    Coin = 1,
    Gem = 2,
    RMB = 3,
}

/// <summary>
/// 스토어 상품 정보 (declaration only).
/// </summary>
public class StoreProductInfo
{
}
